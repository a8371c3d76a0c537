using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The menu enters before the screen's component and leaves after it.
    /// </summary>
    public class PlayerSubstitutionContext : MenuContext
    {
        protected PlayerSubstitutionComponent _playerSubstitutionComponent;

        public PlayerSubstitutionContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId, PlayerSubtitutionType substitutionType)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            _playerSubstitutionComponent = new PlayerSubstitutionComponent(substitutionType);
            AddContextComponent(_playerSubstitutionComponent);

            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _playerSubstitutionComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _playerSubstitutionComponent, MenuComponent);
        }
    }
}
