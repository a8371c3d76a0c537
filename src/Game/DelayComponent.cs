/*
 * Holds the context on entry: Enter returns an AsyncDelayedTask built with
 * TIME_BEFORE_START_TO_LOAD (0.5) in place of a finished task, so entry completes only when the
 * delay does. Leave drops the task and returns at once.
 */
using UnityEngine;

using GFAsyncLib;
using GFContextLib;

namespace Game
{
    public class DelayComponent : GFContextComponent
    {
        protected const float TIME_BEFORE_START_TO_LOAD = 0.5f;

        protected AsyncDelayedTask _delayedTask;

        public DelayComponent() :
                base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenEntered)
        {
        }

        protected override GFAsyncTask Enter(uint aActionTask)
        {
            _delayedTask = new AsyncDelayedTask(TIME_BEFORE_START_TO_LOAD, AsyncTaskMgr);
            return _delayedTask;
        }

        protected override GFAsyncTask Leave(uint aActionTask)
        {
            _delayedTask = null;
            return AsyncTaskMgr.DoneInstance;
        }
    }
}
