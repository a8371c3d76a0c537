using UnityEngine;

namespace Game
{
    /// <summary>
    /// class that contain widget of ui confirmation
    /// </summary>
    public class GameReadyVariables : MonoBehaviour
    {
        #region Widgets
        /// <summary>
        /// Must be assigned in the prefab; the getter returns null otherwise.
        /// </summary>
        [SerializeField]
        private UILabel _screenTitle = null;
        #endregion

        #region Getters
        /// <summary>
        /// getter for screen title
        /// </summary>
        public UILabel ScreenTitle { get { return _screenTitle; } }
        #endregion

        private void Awake()
        {
        }
    }
}
