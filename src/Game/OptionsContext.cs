/*
 * Builds the options screen context from the base menu component and an options component set up
 * for the given options type, with no main-menu transition component.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The menu enters before the screen's component and leaves after it.
    /// </summary>
    public class OptionsContext : MenuContext
    {
        protected OptionsComponent _optionsComponent;

        public OptionsContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId, OptionsType optionsType)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            _optionsComponent = new OptionsComponent(optionsType);
            AddContextComponent(_optionsComponent);

            // With no transition component, the menu is the only component the options one is
            // ordered against.
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _optionsComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _optionsComponent, MenuComponent);
        }
    }
}
