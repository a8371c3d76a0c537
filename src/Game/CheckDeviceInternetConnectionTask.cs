using System;
using GameFramework;
using UnityEngine;

namespace Game
{
	// Description: This task simply checks if there is an internet connection on the device.
	public class CheckDeviceInternetConnectionTask : Task
	{
		private Action<bool> _resultCallback;

		public CheckDeviceInternetConnectionTask( Action<bool> resultCallback )
		{
			_resultCallback = resultCallback;
		}

		protected override Task.Status DoExecute( float deltaTime )
		{
			base.DoExecute( deltaTime );

			if( _resultCallback != null )
			{
				// Reachability only says a carrier or local network route exists, not that a
				// server answers. Any other state, including NotReachable, reports false. The task
				// finishes in one tick.
				_resultCallback( Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork );
			}

			return Task.Status.Succeeded;
		}
	}
}
