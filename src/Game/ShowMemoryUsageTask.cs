/*
 * A Task that passes its message, empty by default, to the static ShowMemoryUsage when it starts;
 * the static method can also be called directly without a task.
 */
using System;
using UnityEngine;
using GameFramework;
using GameFramework.debug;

namespace Game
{
    public class ShowMemoryUsageTask : Task
    {
        public ShowMemoryUsageTask() : this(String.Empty)
        {
        }

        public ShowMemoryUsageTask(string message)
        {
            this.message = message;
        }

        public static void ShowMemoryUsage(string message)
        {
        }

        protected override void DoStart()
        {
            base.DoStart();
            ShowMemoryUsage(message);
        }

        private string message;
    }
}
