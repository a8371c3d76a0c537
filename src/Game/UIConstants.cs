/*
 * An asset that wraps one serialized HudConstants block and exposes it through a read-only
 * property.
 */
using UnityEngine;

namespace Game
{
    public class UIConstants : ScriptableObject
    {
        [SerializeField]
        private HudConstants _hudConstants = null;
        public HudConstants HudConstants
        {
            get
            {
                return _hudConstants;
            }
        }
    }
}
