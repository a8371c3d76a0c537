using UnityEngine;

namespace Game
{
    /// <summary>
    /// A stat shown as a bar: the progress bar holds the value, and the bar's width can be scaled
    /// from its width in the layout.
    /// </summary>
    public class RbiStatBar : MonoBehaviour
    {
        [SerializeField]
        private UIProgressBar _statProgressBar = null;
        [SerializeField]
        private UIWidget _barBackground = null;

        private int _baseWidth = -1;

        public UIProgressBar StatProgressBar
        {
            get { return _statProgressBar; }
        }

        /// <summary>
        /// The bar's width as laid out, before any SetWidth.
        /// </summary>
        public int BaseWidth
        {
            get
            {
                if (_baseWidth < 0)
                {
                    _baseWidth = _barBackground.width;
                }
                return _baseWidth;
            }
        }

        public void SetWidth(int width)
        {
            // The layout width is kept before the first change.
            if (_baseWidth < 0)
            {
                _baseWidth = _barBackground.width;
            }
            _barBackground.width = width;
            UIWidget foreground = _statProgressBar.GetComponent<UIWidget>();
            if (foreground != null && foreground != _barBackground)
            {
                foreground.width = width;
            }
        }
    }
}
