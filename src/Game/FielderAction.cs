namespace Game
{
	#region Using Directives

	using GameFramework;

	using UnityEngine;

	#endregion

	/// <summary>
	/// A FielderAction can be 
	/// - a position to move to 
	/// - a location to throw to
	/// </summary>
	public class FielderAction : ActionBase
	{
		#region Constructors

		/// <summary>
		/// Position action. Move the fielder the given target
		/// </summary>
		/// <param name="fielder"></param>
		/// <param name="moveTarget"></param>
		/// <param name="onFinishedCallback"></param>
		/// <param name="movingSpeed"></param>
		public FielderAction(Fielder fielder, Vector3 moveTarget, float movingSpeed, System.Action onFinishedCallback = null)
			: this(fielder, movingSpeed, onFinishedCallback)
		{
			// Only the horizontal XZ position is used as the target. Height is dropped.
			this.ActionTarget = moveTarget.ToVector2XZ();
		}

		/// <summary>
		/// throw action. Throw ball to the given base
		/// </summary>
		/// <param name="fielder"></param>
		/// <param name="baseToMove"></param>
		public FielderAction(Fielder fielder, eThrowLocation baseToMove, System.Action onFinishedCallback = null)
			: this(fielder, fielder.GetFieldingSpeed(false), onFinishedCallback)
		{
			// Only real bases get a target. Any location after third base leaves ActionTarget
			// unset.
			if (baseToMove <= eThrowLocation.ke_ThirdBase)
			{
				if (fielder.HasBall)
				{
					// A fielder already holding the ball runs to tag the base instead of waiting
					// for a throw.
					fielder.IsRunToTagBase = true;
				}

				TargetBase = baseToMove.GetBase();
				fielder.AssignedBase = baseToMove.GetBase();
				// Assumes eThrowLocation values up to third base map one-to-one onto indexes in
				// Bases.
				this.ActionTarget = ManagerSingleton<BallGameModel>.Instance.Bases[(int)baseToMove].GetXZPosition();
			}
		}

		public FielderAction(Fielder fielder, float speed, System.Action onFinishedCallback = null)
			: base(fielder, onFinishedCallback, eDefensePosition.ke_None, null)
		{
			// Sets the fielder's speed cap directly, so it stays in effect after the action ends
			// unless something else changes it.
			fielder.MaxMovingSpeed = speed;
		}

		/// <summary>
		/// The fielder will basically stay in it's position .
		/// Needed for the interception action to have no target and just stay in place while waiting for the interception
		/// This is used with DoFielderWait in that case
		/// </summary>
		/// <param name="fielder"></param>
		public FielderAction(Fielder fielder, System.Action onFinishedCallback = null)
			: base(fielder, onFinishedCallback, eDefensePosition.ke_None, null)
		{
			fielder.MaxMovingSpeed = fielder.GetFieldingSpeed(false);
		}

		#endregion

		#region Properties

		protected Fielder Fielder
		{
			get
			{
				return (Fielder)this.Agent;
			}
		}

		/// <summary>
		/// The target base to be used when the target location is not a a position (like diamond - center) but a real throw to base actiob
		/// </summary>
		public eBaseType TargetBase
		{
			get;
			private set;
		}

		public override eActionType ActionType
		{
			get
			{
				return eActionType.FielderAction;
			}
		}
		#endregion

		#region Public Functions

		public override void Stop()
		{
			// Clears the base assignment and tag run set by the throw constructor, so they do not
			// carry over to the next action.
			this.Fielder.AssignedBase = eBaseType.ke_None;
			this.Fielder.IsRunToTagBase = false;
			base.Stop();
		}
		#endregion
	}
}
