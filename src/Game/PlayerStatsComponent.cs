/*
 * Runs the player stats screen as a context component. Enter subscribes to the view, selects its
 * default team and fills the list, and Leave unsubscribes. Each frame, Run keeps the scrollbar
 * arrows' alpha in step with the scrollbar. A back event from the view returns to the context
 * given to the constructor.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    public class PlayerStatsComponent : GFContextComponent
    {
        /// <summary>
        /// Context to go back to on nav back, fixed at construction.
        /// </summary>
        protected GameFlowContextMgr.ContextUid _prevContext;
        private bool _directionalInputPressed;
        private PlayerStatsVariables _playerStatsVariables;

        private GlobalData GlobalData
        {
            get { return ManagerSingleton<GlobalData>.Instance; }
        }
        public PlayerStatsComponent(GameFlowContextMgr.ContextUid prevContext)
            : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenActive)
        {
            _prevContext = prevContext;
        }

        protected override GFAsyncTask Enter(uint aActionTask)
        {
            UIScreenFactory.PlayerStatsViewInstance.OnUIScreenViewEvent += new UIScreenView.UIScreenViewEvent(OnUICallback);
            UIScreenFactory.PlayerStatsViewInstance.SetDefaultTeam();
            UIScreenFactory.PlayerStatsViewInstance.FillScrollList();

            // Cached for Run. Unity's GetComponent yields null when the view object has no
            // PlayerStatsVariables, and Run then skips the alpha copy.
            _playerStatsVariables = UIScreenFactory.PlayerStatsViewInstance.uiObject.GetComponent<PlayerStatsVariables>();

            return AsyncTaskMgr.DoneInstance;
        }

        protected override GFAsyncTask Leave(uint aActionTask)
        {
            UIScreenFactory.PlayerStatsViewInstance.OnUIScreenViewEvent -= new UIScreenView.UIScreenViewEvent(OnUICallback);

            return AsyncTaskMgr.DoneInstance;
        }

        protected override void Run(float aDeltaTime)
        {
            base.Run(aDeltaTime);

            //  ugly but necessary
            if (_playerStatsVariables != null)
            {
                // Both arrows take the foreground's alpha every frame, so they fade in and out
                // with the scrollbar.
                _playerStatsVariables.ScrollbarUpArrow.alpha = _playerStatsVariables.ScrollbarForeground.alpha;
                _playerStatsVariables.ScrollbarDownArrow.alpha = _playerStatsVariables.ScrollbarForeground.alpha;
            }
            
            // While the context is focused or gaining focus, a pressed directional input is marked
            // released once the input quadrant read for the UserData device is None.
            if (Context.FocusStatus != GFContextFocusStatus.eUnfocused && Context.FocusStatus != GFContextFocusStatus.eUnfocusing)
            {
                if (_directionalInputPressed)
                {
                    if (InputUtils.GetInputQuadrant((int)Context.UserData) == InputUtils.eInputQuadrant.None)
                    {
                        _directionalInputPressed = false;
                    }
                }
            }
        }

        private void OnUICallback(UIEventID eventId, object obj)
        {
            // Events whose object is not a UIScreenView are ignored; the view's primary device is
            // passed on to the previous context.
            UIScreenView view = obj as UIScreenView;
            if (view != null)
            {
                GameFramework.Device device = view.PrimaryDevice;

                switch (eventId)
                {
                    case UIEventID.eNavBack:
                        // Unsubscribing before the request keeps a repeated back event from asking
                        // for a second transition.
                        UIScreenFactory.PlayerStatsViewInstance.OnUIScreenViewEvent -= new UIScreenView.UIScreenViewEvent(OnUICallback);
                        ContextMgr.RequestContextTransition((uint)_prevContext, (uint)GFContextMgr.ContextUid.Invalid, device);
                        break;
                }
            }
        }
    }
}
