/*
 * Builds a menu context that carries one extra component for the legal screen and orders it
 * against the base class's menu component.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The menu enters before the screen's component and leaves after it.
    /// </summary>
    public class LegalScreenContext : MenuContext
    {
        protected LegalScreenComponent _legalScreenComponent;

        public LegalScreenContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            _legalScreenComponent = new LegalScreenComponent();
            // The component is registered first, before the two dependency calls below name it.
            AddContextComponent(_legalScreenComponent);

            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _legalScreenComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _legalScreenComponent, MenuComponent);
        }
    }
}
