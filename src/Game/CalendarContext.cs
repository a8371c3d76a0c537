/*
 * Assembles the calendar screen's context from the menu base, a main-menu transition component and
 * a CalendarComponent that is given the context to return to.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The main-menu transition enters first, then the menu, then the screen's component;
    /// leaving runs in reverse.
    /// </summary>
    public class CalendarContext : MenuContext
    {
        protected CalendarComponent _calendarComponent;

        public CalendarContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId, GameFlowContextMgr.ContextUid prevContext)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            var transitionMainMenus = new TransitionMainMenusComponent();
            AddContextComponent(transitionMainMenus);

            _calendarComponent = new CalendarComponent(prevContext);
            AddContextComponent(_calendarComponent);

            // Each dependency makes its third argument wait on its second for the given action,
            // which chains entering forward and leaving backward.
            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _calendarComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _calendarComponent, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);
        }
    }
}
