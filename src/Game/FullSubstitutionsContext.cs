/*
 * Builds the full substitutions menu context around one component, which is given the pause-menu
 * context to return to. The enter dependency places the inherited menu component before it, and
 * the leave dependency places the menu component after it.
 */
using UnityEngine;
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    public class FullSubstitutionsContext : MenuContext
    {
        protected FullSubstitutionsComponent _fullSubstitutionsComponent;

        public FullSubstitutionsContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId, PauseMenuFlowContextMgr.ContextUid prevContext)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            _fullSubstitutionsComponent = new FullSubstitutionsComponent(prevContext);
            AddContextComponent(_fullSubstitutionsComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _fullSubstitutionsComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _fullSubstitutionsComponent, MenuComponent);
        }
    }
}
