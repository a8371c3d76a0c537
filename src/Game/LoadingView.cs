/*
 * Puts the loading screen on screen and fills in the two players' gamer tags and pictures.
 * ResolveAssets looks up the LoadingVariables component on the screen object, and
 * SetPlayerGamerTag writes through it, so it needs a resolved screen.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The loading screen. Before an online game it shows each player's gamer tag.
    /// </summary>
    public class LoadingView : UIScreenView
    {
        protected LoadingVariables _menuVariables;

        public LoadingView(UIScreenID uiScreenId, Object prefab, GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        {
        }

        public override void Show()
        {
            base.Show();
            OnEntered();
        }

        public override void Hide()
        {
            base.Hide();
            OnLeft();
        }

        public void SetPlayerGamerTag(PlayingUser playingUser, string gamerTag, Texture2D gamerPicture)
        {
            // PlayingUser is used directly as the slot index, so Player1 and Player2 must match
            // the order of the two-entry arrays.
            int index = (int)playingUser;
            UILabel label = _menuVariables.GamerTags[index];
            // A slot left empty in the prefab is skipped rather than written.
            if (label != null)
            {
                label.text = gamerTag;
            }
            UITexture picture = _menuVariables.GamerPictures[index];
            if (picture != null)
            {
                picture.mainTexture = gamerPicture;
            }
        }

        protected override void ResolveAssets()
        {
            _menuVariables = uiObject.GetComponent<LoadingVariables>();
        }

        public override void Destroy()
        {
            _menuVariables = null;
            base.Destroy();
        }
    }
}
