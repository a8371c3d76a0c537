/*
 * Sends a fielder to cover a base. Each AI frame, after base movement, if the base's throw
 * location differs from the play location's, the target is set _coverDistance beyond the base, on
 * the side away from the fielder at the play location. For example, with the base at (0,0), that
 * fielder at (10,0) and a distance of 2, the target is (-2,0). Otherwise the target is left
 * unchanged.
 */
using UnityEngine;
using GameFramework;

namespace Game
{
    public class Cover : FielderAction
    {
		private float _coverDistance;
		private eBaseType _coverLocation;

		public Cover(Fielder fielder, eBaseType coverLocation, float coverDistance, System.Action onFinishedCallback)
			: base(fielder, onFinishedCallback)
		{
			_coverDistance = coverDistance;
			_coverLocation = coverLocation;
		}

		public override eActionType ActionType
		{
			get { return eActionType.Cover; }
		}

		public eBaseType CoverLocation
		{
			get{ return _coverLocation; }
			set{ _coverLocation = value; }
		}

		protected override void ExecuteAI_Impl(float deltaTime)
		{
			base.ExecuteAI_Impl(deltaTime);

			UpdateCoverLocation();
		}
		private void UpdateCoverLocation()
		{
			// Bases are indexed by the enum's integer value.
			Base baseToCover = ManagerSingleton<BallGameModel>.Instance.Bases[(int)_coverLocation];

			if (_coverLocation.GetThrowLocation() != PlayLocation.GetThrowLocation())
			{
				Fielder playLocFielder = ManagerSingleton<BallGameModel>.Instance.FielderCollection.Find(f => f.DefensivePosition == this.PlayLocation);

				Vector3 baseToCoverPos = baseToCover.GetPosition().WithY(0.0f);
				Vector3 playLocFielderPos = playLocFielder.GetPosition().WithY(0.0f);

				Vector3 coverDirection = playLocFielderPos - baseToCoverPos;
				coverDirection.Normalize();
				
				Vector3 coverOffset = coverDirection * _coverDistance;
				
				ActionTarget = (baseToCoverPos - coverOffset).ToVector2XZ();
			}
		}
    }
}
