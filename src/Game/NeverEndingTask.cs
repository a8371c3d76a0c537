/*
 * A Task whose DoExecute reports Running on every tick, so it never finishes by itself.
 */
using UnityEngine;
using GameFramework;
using GameFramework.debug;

namespace Game
{
    public class NeverEndingTask : Task
    {
        public NeverEndingTask()
        {
        }

        protected override Status DoExecute(float deltaTime)
        {
            return Status.Running;
        }
    }
}
