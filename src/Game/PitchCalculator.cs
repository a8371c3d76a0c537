using UnityEngine;
using GameFramework;

namespace Game
{
	public class PitchCalculator : ManagerSingleton<PitchCalculator>
	{
		[SerializeField]
		private PitchConstants _pitchConstants;
		
		public PitchCalculator()
		{

		}
		
		public PitchConstants PitchConstants { get { return _pitchConstants; } }
		
		/// <summary>
		/// gets a random pitch based around the speed type
		/// </summary>
		/// <returns></returns>
		public PitchData GetRandomPitch(PitchSpeedType type, Fielder pitcher )
		{
			PitchingStats stats = pitcher.PlayerData.PitchingStats;
			
			return new PitchData(type, pitcher.RightHanded, pitcher.GamePlayerData.Stamina, stats, _pitchConstants);
		}

		/// <summary>
		/// gets when the drop pitch starts, so that the fastball and drop pitch both arrive at the strike zone
		/// at the same time
		/// </summary>
		/// <param name="start"></param>
		/// <param name="ballVelocity"></param>
		/// <returns></returns>
		public float CalculateDropPitchStartTime(Vector3 start, Vector3 ballVelocity)
		{
			// Draws a fraction in [0,1) that places the drop target between the configured minimum
			// and maximum.
			float percentDown = ManagerSingleton<SimulationManager>.Instance.RandomGenerator.NextFloat(); 
			
			float targetDown = _pitchConstants.DropPitchTargetRangeMin + (_pitchConstants.DropPitchTargetRangeMax - _pitchConstants.DropPitchTargetRangeMin) * percentDown;

			float dropTargetAccel = _pitchConstants.DropPitchDownwardAcceleration;
			
			// Free-fall time from the start height down to y = 0; start.y must be at or below zero
			// and the acceleration nonzero, or the square root gives NaN.
			float secondsToTarget = Mathf.Sqrt( 2 * -start.y / dropTargetAccel );

			float horizVelocity = ballVelocity.ToVector2XZ().magnitude;

			// Divides the target by horizontal speed, giving a time in seconds; a purely vertical
			// velocity divides by zero.
			float horizDistance = targetDown / horizVelocity;
			
			float targetDownVelocity = ballVelocity.magnitude * secondsToTarget + 0.5f * _pitchConstants.DropPitchDownwardAcceleration * secondsToTarget * secondsToTarget;

			float speedToTarget = secondsToTarget * horizVelocity;

			float difference = speedToTarget - targetDownVelocity;

			// The gap is turned into seconds at horizontal speed and taken off the target time, so
			// the drop starts that much earlier or later.
			float timeDifference = difference / horizVelocity;

			horizDistance -= timeDifference;

			return horizDistance;
		}
	}
}
