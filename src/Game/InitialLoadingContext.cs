/*
 * Builds the initial loading menu context around one loading component. It is placed after the
 * inherited menu component when entering and before it when leaving, so the two orders mirror each
 * other.
 */
using UnityEngine;
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    public class InitialLoadingContext : MenuContext
    {
        protected InitialLoadingComponent _initialLoadingComponent;

        public InitialLoadingContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            _initialLoadingComponent = new InitialLoadingComponent();
            AddContextComponent(_initialLoadingComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _initialLoadingComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _initialLoadingComponent, MenuComponent);
        }
    }
}
