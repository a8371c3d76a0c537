/*
 * A context component whose Enter and Leave return the already-finished task at once, so it adds
 * no work of its own to the context's transitions.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    public class PlayerDataComponent : GFContextComponent
    {
        public PlayerDataComponent()
            : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), default(GFContextRunScope))
        {}

        protected override GFAsyncTask Enter(uint aActionTask)
        {
            return AsyncTaskMgr.DoneInstance;
        }

        protected override GFAsyncTask Leave(uint aActionTask)
        {
            return AsyncTaskMgr.DoneInstance;
        }
    }
}
