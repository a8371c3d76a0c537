/*
 * Builds the generic popup menu context with one popup component. The enter dependency places it
 * after the inherited menu component and the leave dependency places it before that component,
 * mirroring the two orders.
 */
using UnityEngine;
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    public class GenericPopupContext : MenuContext
    {
        protected GenericPopupComponent _popupComponent;

        public GenericPopupContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            _popupComponent = new GenericPopupComponent();
            AddContextComponent(_popupComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _popupComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _popupComponent, MenuComponent);
        }
    }
}
