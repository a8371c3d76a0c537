/*
 * Shows a message in a popup that is hidden on Awake. Open makes it visible with the given text,
 * and Close or a click hides it. IsOpen reports the object's own active flag.
 */
using UnityEngine;

namespace Game
{
    public class MobileLockedInfoPopupMenu : MonoBehaviour
    {
        public UILabel LockedInfoText;

        public void Awake()
        {
            gameObject.SetActive(false);
        }

        public void Open(string lockedInfo)
        {
            gameObject.SetActive(true);
            LockedInfoText.text = lockedInfo;
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        public void OnClick()
        {
            Close();
        }

        public bool IsOpen
        {
            get
            {
                return gameObject.activeSelf;
            }
        }
    }
}
