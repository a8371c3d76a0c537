/*
 * The reachability answer comes only through the callback; the task itself always ends Succeeded,
 * whether the ping answered or timed out.
 */
using System;
using GameFramework;
using UnityEngine;

namespace Game
{
	// Description: Pings the data server to test if it's reachable.
	public class PingServerTask : Task
	{
		Action<bool> _resultCallback;
		string _address;
		Ping _ping;
		float _timeout;
		float _timeoutCounter;

		public PingServerTask( string address, Action<bool> resultCallback, float timeout = 3 )
		{
			_address = address;
			_resultCallback = resultCallback;
			_timeout = timeout;
		}

		protected override void DoStart()
		{
			base.DoStart();
			_ping = new Ping( _address );
		}

		protected override Status DoExecute( float deltaTime )
		{
			base.DoExecute( deltaTime );

			if( !_ping.isDone )
			{
				// Time accumulates only while the ping is pending: with a timeout of 3 and steps
				// of 0.5, the counter is 3.0 after six frames, which is not over the limit, so the
				// seventh frame ends the task.
				_timeoutCounter += deltaTime;
			}

			Status status = Status.Running;
			if( _ping.isDone )
			{
				if( _resultCallback != null )
				{
					// A finished ping with a negative time counts as unreachable.
					_resultCallback( _ping.time >= 0 );
				}
				status = Status.Succeeded;
			}
			else if( _timeoutCounter > _timeout )
			{
				if( _resultCallback != null )
				{
					_resultCallback( false );
				}
				status = Status.Succeeded;
			}

			return status;
		}
	}
}
