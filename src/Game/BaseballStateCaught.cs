using UnityEngine;

namespace Game
{
	/// <summary>
	/// Baseball State
	/// Ball Sate - Caughtd
	/// Attaches the ball to the attachment point of the runner and moves the ball around that runner.
	/// </summary>
	[RequireComponent( typeof( BaseballStateMachine ) )]
	public class BaseballStateCaught : State
	{
		private Baseball _baseball;

		public void Awake()
		{
			_baseball = ( GetSM() as BaseballStateMachine ).Baseball;
		}

		public override bool In()
		{
			// The ball is parented to its owner here; zeroing the local position each frame keeps
			// it on the hand.
			_baseball.AttachToOwner( false );
			return true;
		}

		public override bool Execute()
		{
			if ( GetSM().ExecuteTransitions() )
			{
				return true;
			}

			_baseball.GetTransform().localPosition = Vector3.zero;

			return base.Execute();
		}

		public override void Out()
		{
			// Detach on leaving so the next state moves the ball in world space.
			_baseball.ReleaseFromOwner();
		}
	}
}
