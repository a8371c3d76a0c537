/*
 * Reports the roster server as available without contacting it: each execute passes true to the
 * callback, if one is set, and succeeds.
 */
using System;
using GameFramework;

namespace Game
{
	public class CheckRosterServerStatusTask : Task
	{
		private Action<bool> _resultCallback;

		public CheckRosterServerStatusTask(Action<bool> resultCallback)
		{
			_resultCallback = resultCallback;
		}

		protected override Task.Status DoExecute(float deltaTime)
		{
			base.DoExecute(deltaTime);
            if(_resultCallback != null)
            {
                _resultCallback(true);
            }
			return Task.Status.Succeeded;
		}
	}
}
