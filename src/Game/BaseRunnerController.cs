/*
 * Supplies the default runner behaviour that concrete runner controllers override. Every decision
 * hook answers false and every event hook does nothing, except a caught fly ball, which asks the
 * runner to update its tagged start base.
 */
using UnityEngine;

using GameFramework;

namespace Game
{
	public abstract class BaseRunnerController
	{
		public BaseRunnerController (Runner runner)
		{
			Runner = runner;
		}

		public Runner Runner { get; private set; }

		public virtual bool HasAdvanceBaseCommand { get { return false; } }

		/// <summary>
		/// Clears the runner reference, so a later OnFlyBallCaught would dereference null.
		/// </summary>
		public virtual void Dispose ()
		{
			Runner = null;
		}

		public virtual void Update (float deltaTime)
		{
		}

		public virtual void CheckShouldRunWhileIdling (float catchTime)
		{
		}

		public virtual void OnStandingAtBase (Base safeBase)
		{
		}		

		public virtual bool ShouldRun (float runnerLeadOnBall, bool testAggressiveness)
		{
			return false;
		}

		public virtual bool ShouldSteal ()
		{
			return false;
		}

		public virtual void OnFlyBallCaught ()
		{
			Runner.UpdateTaggedStartBaseAfterCatch();
		}

		public virtual void OnBallHit (eHitType hitType)
		{
		}

		public virtual void OnCatchFailed (bool isError, Fielder failedCatcher, CatchInfo nextCatchInfo, eDefensePosition nextBestCatcher)
		{
		}

		public virtual void OnBallTouchedGround ()
		{
		}

		public virtual void OnPickOff ()
		{			
		}

		public virtual void OnOverthrow ( eThrowLocation throwLocation, Vector3 ballVelocity )
		{
		}

		public virtual void OnRunnerReachedHalfWayToTarget ()
		{
		}

		public virtual bool CanTakeDouble ()
		{
			return false;
		}
	}
}
