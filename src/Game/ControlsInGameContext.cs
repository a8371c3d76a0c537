/*
 * Builds the in-game controls menu context from one controls component, created with false. Its
 * dependencies place it after the inherited menu component on enter and before it on leave. Unlike
 * the main-menu version, it adds no transition component.
 */
using UnityEngine;
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    public class ControlsInGameContext : MenuContext
    {
        protected ControlsComponent _controlsComponent;

        public ControlsInGameContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {

            _controlsComponent = new ControlsComponent(false);
            AddContextComponent(_controlsComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _controlsComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _controlsComponent, MenuComponent);
        }
    }
}
