/*
 * A Task holding a count that DoStart loops over after the base start; it has no DoExecute
 * override, so completion is left to the base Task.
 */
using UnityEngine;
using GameFramework;

namespace Game
{
    public class InvokeGCTask : Task
    {
        public InvokeGCTask(int count)
        {
            invokeCount = count;
        }

        protected override void DoStart()
        {
            base.DoStart();

            for( int i = 0; i < invokeCount; i++ )
            {
            }
        }

        private int invokeCount;
    }
}
