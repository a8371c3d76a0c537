/*
 * Places a cutoff fielder between a base and where the ball will be caught. The constructor marks
 * the fielder as cutoff, starts the action with no base to throw to, and dispatches the cutoff
 * notice. Each AI frame, once the fielder at the play location has a catch plan, the target moves
 * _distanceFromBase from the base toward that catch position.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
	public class Cutoff : FielderAction
	{
		private float _distanceFromBase;

		private eBaseType _baseToCutoff;
		private eBaseType _baseToThrow;

		public Cutoff(Fielder fielder, eBaseType baseToCutoff, float distanceFromBase)
			: base(fielder, eThrowLocation.ke_Cutoff, null)
		{
			Started = true;
			_baseToCutoff = baseToCutoff;
			_baseToThrow = eBaseType.ke_None;
			_distanceFromBase = distanceFromBase;
			fielder.IsCutoff = true;

			ManagerSingleton<BallGameModel>.Instance.DispatchFielderIsCutoff(fielder);
		}

		public override eActionType ActionType
		{
			get { return eActionType.Cutoff; }
		}
		public Fielder CatchingFielder
        {
			get;
			set;
        }

		public eBaseType BaseToCutoff
		{
			get { return _baseToCutoff; }
		}

		public eBaseType BaseToThrow
		{
			get
			{
				return _baseToThrow;
			}

			set
			{
				_baseToThrow = value;
			}
		}

		protected override void ExecuteAI_Impl(float deltaTime)
		{
			base.ExecuteAI_Impl(deltaTime);

			UpdateCutoffPosition();
		}
		private void UpdateCutoffPosition()
		{
			Base baseToCutoff = ManagerSingleton<BallGameModel>.Instance.Bases[(int)_baseToCutoff];

			Fielder playLocFielder = ManagerSingleton<BallGameModel>.Instance.FielderCollection.Find(f => f.DefensivePosition == this.PlayLocation);

			if (playLocFielder != null && playLocFielder.Catch.CatchType != eCatchType.None)
			{
				Vector3 baseToCutoffPos = baseToCutoff.GetPosition().WithY(0.0f);
				Vector3 ballDestination = playLocFielder.Catch.CatchPosition.WithY( 0.0f );

				Vector3 cutoffDirection = ballDestination - baseToCutoffPos;
				cutoffDirection.Normalize();

				// Negating the direction and then subtracting the offset places the target toward
				// the catch position. For example, with the base at (0,0), the catch at (30,0) and
				// a distance of 5, the target is (5,0).
				cutoffDirection *= -1.0f;

				Vector3 cutoffOffset = cutoffDirection * _distanceFromBase;

				ActionTarget = (baseToCutoffPos - cutoffOffset).ToVector2XZ();
			}
		}
	}
}
