/*
 * Builds the first touch team selection context from the shared transition component, the base
 * screen component and a MobileTeamSelectPart1Component, which takes no arguments and is kept in a
 * field.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The main-menu transition enters first, then the menu, then the screen's component;
    /// leaving runs in reverse.
    /// </summary>
    public class MobileTeamSelectPart1Context : MenuContext
    {
        protected MobileTeamSelectPart1Component _mobileTeamSelectPart1Component;

        public MobileTeamSelectPart1Context(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            var transitionMainMenus = new TransitionMainMenusComponent();
            AddContextComponent(transitionMainMenus);

            _mobileTeamSelectPart1Component = new MobileTeamSelectPart1Component();
            AddContextComponent(_mobileTeamSelectPart1Component);

            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            // Putting MenuComponent before the selection component on enter, and after it on
            // leave, keeps the screen alive for the whole time the selection component is entered.
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _mobileTeamSelectPart1Component);
            AddContextComponentDependency(GFContextAction.eLeave, _mobileTeamSelectPart1Component, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);
        }
    }
}
