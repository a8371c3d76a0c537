/*
 * A plain context with no menu UI; its only behaviour is the game mode component it registers.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    public class GameModeContext : GFContext
    {
        protected GameModeComponent mGameModeComponent;

        public GameModeContext(GFAsyncTaskMgr aAsyncTaskMgr) : base(aAsyncTaskMgr)
        {
            mGameModeComponent = new GameModeComponent();
            AddContextComponent(mGameModeComponent);
        }
    }
}
