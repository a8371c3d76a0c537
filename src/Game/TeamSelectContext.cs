/*
 * Builds the team selection context on top of MenuContext: it adds a main-menu transition
 * component and a TeamSelectComponent, then declares which component waits on which when the
 * context enters and leaves.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The main-menu transition enters first, then the menu, then the screen's component;
    /// leaving runs in reverse.
    /// </summary>
    public class TeamSelectContext : MenuContext
    {
        protected TeamSelectComponent _teamSelectComponent;

        public TeamSelectContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId, GameFlowContextMgr.ContextUid prevContext)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            var transitionMainMenus = new TransitionMainMenusComponent();
            AddContextComponent(transitionMainMenus);

            // Kept in a protected field so subclasses reach it; prevContext is handed to it
            // unchanged.
            _teamSelectComponent = new TeamSelectComponent(prevContext);
            AddContextComponent(_teamSelectComponent);

            // Each call names the component that must finish first, then the one that waits on it.
            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _teamSelectComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _teamSelectComponent, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);
        }
    }
}
