using UnityEngine;

namespace Game
{
    /// <summary>
    /// class for game ready UI handling on front end functionalities
    /// </summary>
    public class GameReadyView : UIScreenView
    {
        public GameReadyView(UIScreenID uiScreenId, Object prefab, GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        { }

        #region UIScreen Code

        /// <summary>
        /// remember the GameReadyVariables script
        /// </summary>
        private GameReadyVariables _menuVariables;

        /// <summary>
        /// Public flag set by callers; nothing in this class reads it.
        /// </summary>
        public bool IsObserver = false;

        /// <summary>
        /// Reads the global game setup each time, so it follows later changes to the setup.
        /// </summary>
        private bool IsMultiplayer 
        {
            get
            {
                return ManagerSingleton<GlobalData>.Instance.GameSetup.IsMultiplayer;
            }
        }

        public override void Show()
        {
            base.Show();
            // Reset runs after base.Show so the state it clears belongs to this showing.
            Reset();           
        }

        public override void Hide()
        {
            base.Hide();

            // OnLeft is signalled right after the base hide, with no outro wait as in the options
            // screen.
            OnLeft();
        }

        protected override void Init()
        {
            base.Init();
        }

        protected override void Reset()
        {
            base.Reset();
        }

        /// <summary>
        /// gets references to important ui assets
        /// </summary>
        protected override void ResolveAssets()
        {
            base.ResolveAssets();

            _menuVariables = uiObject.GetComponent<GameReadyVariables>();


            // The lookup result is never used.
            Transform teamOneMarkerObj =  uiObject.transform.FindChild("GameReadyFrontPanel");            
        }

        #region Memory Code
        /// <summary>
        /// remove unneeded lists, nulls etc to avoid memory leaks.
        /// </summary>
        public override void Destroy()
        {
            // Reset before dropping references, then base.Destroy last.
            Reset();

            _menuVariables = null;

            base.Destroy();
        }
        #endregion
        #endregion
    }
}
