using UnityEngine;

namespace Game
{
    /// <summary>
    /// The widgets of the start screen.
    /// </summary>
    public class StartMenuVariables : MonoBehaviour
    {
        [SerializeField]
        private GameObject _startButton = null;
        [SerializeField]
        private GameObject _fullScreenCurtain = null;

        /// <summary>
        /// The "press start" prompt.
        /// </summary>
        public GameObject StartButton
        {
            get { return _startButton; }
        }

        /// <summary>
        /// A black screen over everything, kept up until the start screen can be seen.
        /// </summary>
        public GameObject FullScreenCurtain
        {
            get { return _fullScreenCurtain; }
        }
    }
}
