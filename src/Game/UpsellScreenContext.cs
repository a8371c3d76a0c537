/*
 * Builds the upsell screen's menu context. It adds an UpsellScreenComponent made with prevContext
 * and orders it against the MenuComponent inherited from MenuContext.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The menu enters before the screen's component and leaves after it.
    /// </summary>
    public class UpsellScreenContext : MenuContext
    {
        protected UpsellScreenComponent _upsellScreenComponent;

        public UpsellScreenContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId, GameFlowContextMgr.ContextUid prevContext)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            _upsellScreenComponent = new UpsellScreenComponent(prevContext);
            AddContextComponent(_upsellScreenComponent);

            // In each dependency the first component finishes that action before the second, which
            // gives the order in the summary.
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _upsellScreenComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _upsellScreenComponent, MenuComponent);
        }
    }
}
