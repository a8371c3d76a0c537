/*
 * Provides the text colours for focused and unfocused menu items, set in the inspector with coded
 * defaults. It is a manager singleton, so other code reads both colours through read-only
 * accessors on its single instance.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
    public class MenuColors : ManagerSingleton<MenuColors>
    {
        [SerializeField]
        private Color _focusTextColor = new Color(0.08984375f, 0.23046875f, 0.4921875f, 1f);

        [SerializeField]
        private Color _unFocusTextColor = new Color(0.9921875f, 0.9921875f, 0.9921875f, 0.5f);

        #region Accessors
        public Color FocusTextColor
        {
            get { return _focusTextColor; }
        }
        public Color UnFocusTextColor
        {
            get { return _unFocusTextColor; }
        }
        #endregion

        #region Unity methods
        protected override void Awake()
        {
            base.Awake();
        }
        #endregion

    }
}
