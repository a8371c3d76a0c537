/*
 * Sends a fielder to a fixed spot during a rundown. The cover base is taken from the start base of
 * the runner the fielder targets, the target is the given position on the ground plane, and the
 * play location is recorded. The AI step only runs base movement.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
	public class RunDownCover : FielderAction
	{
		private bool _stopCovering;

		private eBaseType _coverLocation;
		private eBaseType _rundownFacingBase;

		private Vector3 _position;

		public RunDownCover(Fielder fielder, Vector3 position, eDefensePosition playLoc) : base (fielder, null)
		{
			// The fielder's rundown target must already be set when this action is built.
			Runner runner = fielder.runDownCoverInfo.RunDownTarget;

			_coverLocation = runner.runDownCoverInfo.StartBase;
			_position = position;
			ActionTarget = _position.ToVector2XZ();

			PlayLocation = playLoc;
		}

		public override eActionType ActionType
		{
			get
			{
				return eActionType.RunDownCover;
			}
		}

		public eBaseType CoverLocation
		{
			get { return _coverLocation; }
			set { _coverLocation = value; }
		}

		protected override void ExecuteAI_Impl(float deltaTime)
		{
			base.ExecuteAI_Impl(deltaTime);
		}
	}
}
