using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The menu enters before the screen's component and leaves after it. Once the component's
    /// task is over (a player chosen, or back), the context goes back to the pause menu, or ends the
    /// flow when it was opened from the game.
    /// </summary>
    public class PlayerSubstitutionContext : MenuContext
    {
        protected PlayerSubstitutionComponent _playerSubstitutionComponent;

        public PlayerSubstitutionContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId, PlayerSubtitutionType substitutionType)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            _playerSubstitutionComponent = new PlayerSubstitutionComponent(substitutionType);
            AddContextComponent(_playerSubstitutionComponent);

            PopContextComponent popContext = new PopContextComponent();
            AddContextComponent(popContext);

            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _playerSubstitutionComponent);
            AddContextComponentDependency(GFContextAction.eEnter, _playerSubstitutionComponent, popContext);
            AddContextComponentDependency(GFContextAction.eLeave, _playerSubstitutionComponent, MenuComponent);
        }
    }
}
