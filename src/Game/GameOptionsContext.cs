/*
 * Builds the game options menu context from one options component. The enter dependency places it
 * after the inherited menu component and the leave dependency places it before that component, so
 * the two orders mirror each other.
 */
using UnityEngine;
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    public class GameOptionsContext : MenuContext
    {
        protected GameOptionsComponent _gameOptionsComponent;

        public GameOptionsContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            _gameOptionsComponent = new GameOptionsComponent();
            AddContextComponent(_gameOptionsComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _gameOptionsComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _gameOptionsComponent, MenuComponent);
        }
    }
}
