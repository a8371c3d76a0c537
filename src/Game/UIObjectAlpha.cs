using UnityEngine;

namespace Game
{
    /// <summary>
    /// One alpha for a whole object: setting it sets the alpha of every widget under the object.
    /// </summary>
    public class UIObjectAlpha : MonoBehaviour
    {
        private float _alpha = 1f;

        public float Alpha
        {
            get { return _alpha; }
            set
            {
                _alpha = value;
                foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
                {
                    widget.alpha = value;
                }
            }
        }
    }
}
