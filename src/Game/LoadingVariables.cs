using UnityEngine;

namespace Game
{
    /// <summary>
    /// The widgets of the loading screen: the players' gamer tags and pictures shown before an
    /// online game.
    /// </summary>
    public class LoadingVariables : MonoBehaviour
    {
        [SerializeField]
        private UILabel[] _gamerTags = new UILabel[2];
        [SerializeField]
        private UITexture[] _gamerPictures = new UITexture[2];

        /// <summary>
        /// One per playing user (Player1, Player2).
        /// </summary>
        public UILabel[] GamerTags
        {
            get { return _gamerTags; }
        }

        public UITexture[] GamerPictures
        {
            get { return _gamerPictures; }
        }
    }
}
