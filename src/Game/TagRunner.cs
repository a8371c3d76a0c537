/*
 * Chases a runner to make a tag, retargeting to the runner's ground position every frame. Only the
 * AI path runs base movement. The constructor sets full speed in AI mode only. Stop halts
 * movement, updates animations and zeroes the target.
 */
using UnityEngine;
using GameFramework;

namespace Game
{
	class TagRunner : FielderAction
	{
		private Runner _runnerToTag;

		public TagRunner(Fielder fielder, Runner runner,  System.Action onFinishedCallback)
			: base(fielder, onFinishedCallback)
		{
			_runnerToTag = runner;
			ActionTarget = runner.GetPosition().ToVector2XZ();

			if (fielder.FielderController.AiMode)
			{
				fielder.MovingSpeed = fielder.MaxMovingSpeed;
			}
		}
		
		public override eActionType ActionType
		{
			get { return eActionType.TagRunner; }
		}

		public override void Stop()
		{
			base.Stop();
			Fielder.MovementManager.StopAndUpdateAnimations();
			ActionTarget = Vector2.zero;
			base.Stop();
		}

		protected override void ExecuteAI_Impl(float deltaTime)
		{
			ActionTarget = _runnerToTag.GetPosition().ToVector2XZ();
			base.ExecuteAI_Impl(deltaTime);
			CheckActionFinished();
		}

		protected override void ExecuteUser_Impl(float deltaTime)
		{
			ActionTarget = _runnerToTag.GetPosition().ToVector2XZ();
			CheckActionFinished();
		}

		protected override void CheckActionFinished()
		{
			// Finishes once the runner leaves the rundown, or is safe at their current base while
			// still in it.
			if ((_runnerToTag.IsInRunDown && _runnerToTag.IsSafeAtCurrentBase) || !_runnerToTag.IsInRunDown)
			{
				Stop();
			}
		}
	}
}
