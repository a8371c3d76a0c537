/*
 * Builds the in-game menu context from an in-game transition component, a HUD component, a pause
 * component, an in-game component and the inherited menu component. On enter, the transition comes
 * before the menu, in-game and pause components, and the menu comes before the HUD. On leave, the
 * HUD comes before the menu, and the menu, in-game and pause components all come before the
 * transition.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    public class InGameContext : MenuContext
    {
        public InGameContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId)
            :base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            var transitionMainMenus = new TransitionInGameComponent();
            AddContextComponent(transitionMainMenus);

            HUDComponent = new HUDComponent();
            AddContextComponent(HUDComponent);

            PauseComponent = new PauseComponent();
            AddContextComponent(PauseComponent);

            var inGame = new InGameComponent();
            AddContextComponent(inGame);

            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, inGame);
            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, PauseComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, HUDComponent);
            AddContextComponentDependency(GFContextAction.eLeave, HUDComponent, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, inGame, transitionMainMenus );
            AddContextComponentDependency(GFContextAction.eLeave, PauseComponent, transitionMainMenus);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);

        }

        /// <summary>
        /// Exposed to subclasses and assigned once, in the constructor.
        /// </summary>
        protected HUDComponent HUDComponent { get; set; }
        protected PauseComponent PauseComponent { get; set; }
    }
}
