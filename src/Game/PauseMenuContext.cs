/*
 * Builds the in-game pause menu context from the base menu component and a pause menu component,
 * with no main-menu transition component.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The menu enters before the screen's component and leaves after it.
    /// </summary>
    public class PauseMenuContext : MenuContext
    {
        /// <summary>
        /// Protected, so derived contexts can reach the pause menu component.
        /// </summary>
        protected PauseMenuComponent _pauseMenuComponent;

        public PauseMenuContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            _pauseMenuComponent = new PauseMenuComponent();
            AddContextComponent(_pauseMenuComponent);

            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _pauseMenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _pauseMenuComponent, MenuComponent);
        }
    }
}
