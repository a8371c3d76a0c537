/*
 * Gives the pitcher its pitching behaviour. A pitch request from the game model installs a Pitch
 * action. When the ball is released, the baseball is pitched using the fielder's position ratio on
 * the rubber. Handlers are added and removed alongside the base role's.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
	public class PitcherRole : BasemanRole
	{
		public PitcherRole( Fielder fielder ) : base( fielder ) { }

		protected override void RegisterDelegates()
		{
			base.RegisterDelegates();
			ManagerSingleton<BallGameModel>.Instance.OnPitch += OnPitch;
			ManagerSingleton<BallGameModel>.Instance.AddOnBallPitched( OnBallPitched );
		}

		protected override void UnregisterDelegates()
		{
			base.UnregisterDelegates();
			ManagerSingleton<BallGameModel>.Instance.OnPitch -= OnPitch;
			ManagerSingleton<BallGameModel>.Instance.RemoveOnBallPitched( OnBallPitched );
		}

		private void OnPitch( PitchData pitch )
		{
			CurrentAction = new Pitch( _fielder );
		}

		private void OnBallPitched()
		{
			ManagerSingleton<BallGameModel>.Instance.Baseball.Pitch( _fielder.GetPitchingRubberPositionRatio() );
		}
	}
}
