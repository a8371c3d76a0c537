/*
 * Shows the league leaders screen. Entry hooks the view's UI events, fills its scroll list and
 * caches the screen's LeagueLeadersVariables. Each frame, the scrollbar arrows copy the
 * scrollbar's alpha, and a back event returns to the context given at construction.
 */
using GameFramework;
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    public class LeagueLeadersComponent : GFContextComponent
    {
		protected GameFlowContextMgr.ContextUid _prevContext;
        bool _directionalInputPressed;

        private LeagueLeadersVariables _leagueLeadersVariables;

        public LeagueLeadersComponent(GameFlowContextMgr.ContextUid prevContext)
            : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenActive)
        {
            // The context to return to on back, fixed for each instance.
            _prevContext = prevContext;
        }

        GlobalData GlobalData { get { return ManagerSingleton<GlobalData>.Instance; } }

        protected override GFAsyncTask Enter(uint aActionTask)
        {
            UIScreenFactory.LeagueLeadersViewInstance.OnUIScreenViewEvent += OnUICallback;

            UIScreenFactory.LeagueLeadersViewInstance.FillScrollList();

            // GetComponent yields null if the view's object has no such component, and Run checks
            // for that before use.
            _leagueLeadersVariables = UIScreenFactory.LeagueLeadersViewInstance.uiObject.GetComponent<LeagueLeadersVariables>();
            return AsyncTaskMgr.DoneInstance;
        }

        protected override GFAsyncTask Leave(uint aActionTask)
        {
            UIScreenFactory.LeagueLeadersViewInstance.OnUIScreenViewEvent -= OnUICallback;

            return AsyncTaskMgr.DoneInstance;
        }

        protected override void Run(float aDeltaTime)
        {
            base.Run(aDeltaTime);

            if (_leagueLeadersVariables != null)
            {
                // Both arrows copy the foreground's alpha every frame, so they fade in and out
                // with the scrollbar.
                _leagueLeadersVariables.ScrollbarUpArrow.alpha = _leagueLeadersVariables.ScrollbarForeground.alpha;
                _leagueLeadersVariables.ScrollbarDownArrow.alpha = _leagueLeadersVariables.ScrollbarForeground.alpha;
            }
        }

        private void OnUICallback(UIEventID eventId, object obj)
        {
            UIScreenView uiScreenView = obj as UIScreenView;
            // Events whose payload is not a UIScreenView are ignored, since the device for the
            // transition comes from it.
            if (uiScreenView != null)
            {
                Device device = uiScreenView.PrimaryDevice;

                switch (eventId)
                {
                    case UIEventID.eNavBack:
                        {
                            // Unhooked before the transition so repeated back events cannot
                            // request it twice.
                            UIScreenFactory.LeagueLeadersViewInstance.OnUIScreenViewEvent -= OnUICallback;
                            ContextMgr.RequestContextTransition((uint)_prevContext, 0, device);
                            break;
                        }
                }
            }
        }
    }
}
