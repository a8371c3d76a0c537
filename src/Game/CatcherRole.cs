/*
 * Gives the catcher its pitch-catching behaviour through handlers on the shared ball game model. A
 * released pitch installs a CatchPitch action and puts the fielder into pitch-catch mode. A caught
 * pitch calls the same finished callback the action was given. A pick-off intent replaces the
 * action with a FielderAction aimed at home plate. Registration and unregistration each call the
 * base role first.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
	public class CatcherRole : BasemanRole
	{
		public CatcherRole( Fielder fielder ) : base( fielder ) { }

		protected override void RegisterDelegates()
		{
			base.RegisterDelegates();
			ManagerSingleton<BallGameModel>.Instance.AddOnBallPitched( OnBallPitched );
			ManagerSingleton<BallGameModel>.Instance.OnPitchCaught += OnPitchCaught;

			ManagerSingleton<BallGameModel>.Instance.OnPickOffIntent += OnPickOffIntent;
		}

		protected override void UnregisterDelegates()
		{
			base.UnregisterDelegates();
			ManagerSingleton<BallGameModel>.Instance.RemoveOnBallPitched( OnBallPitched );
			ManagerSingleton<BallGameModel>.Instance.OnPitchCaught -= OnPitchCaught;

			ManagerSingleton<BallGameModel>.Instance.OnPickOffIntent -= OnPickOffIntent;
		}

		private void OnBallPitched()
		{
			// CurrentAction_OnFinished is handed to the action as its completion callback, the
			// same method OnPitchCaught calls directly.
			CurrentAction = new CatchPitch( _fielder, CurrentAction_OnFinished );
			_fielder.SetPitchCatch();
		}

		private void OnPitchCaught()
		{
			CurrentAction_OnFinished();
		}

		protected override void BallThrownAttempt( Fielder thrower, Fielder receiver, float catchTime, eThrowType throwType )
		{
			base.BallThrownAttempt( thrower, receiver, catchTime, throwType );
		}

		private void OnPickOffIntent( eThrowLocation loc )
		{
			CurrentAction = new FielderAction( _fielder, eThrowLocation.ke_HomePlate, CurrentAction_OnFinished );
		}
	}
}
