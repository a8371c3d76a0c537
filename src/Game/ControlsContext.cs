/*
 * Builds the controls menu context from a main-menu transition component, the inherited menu
 * component and a controls component. The enter dependencies chain transition, then menu, then
 * controls, and the leave dependencies chain them in reverse, so setup and teardown mirror each
 * other.
 */
using UnityEngine;
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    public class ControlsContext : MenuContext
    {
        protected ControlsComponent _controlsComponent;

        public ControlsContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId)
            :base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            var transitionMainMenus = new TransitionMainMenusComponent();
            AddContextComponent(transitionMainMenus);

            // Passes true here, while the in-game controls context passes false.
            _controlsComponent = new ControlsComponent(true);
            AddContextComponent(_controlsComponent);

            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _controlsComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _controlsComponent, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);
        }
    }
}
