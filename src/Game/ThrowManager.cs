/*
 * Chooses and starts a fielder's throw animation. The constructor marks the fielder's throw status
 * Started and picks the animation type from the throw: pitch for a pitchout, pickoff for other
 * pickoffs, and an ordinary throw otherwise. UpdateThrow is then called each frame. It waits until
 * CanThrowBall allows a throw, then sets the animator parameters, plays the animation and marks
 * the status Running, and after that it does nothing more. For ordinary throws, the angle between
 * the fielder's facing and ThrowPosition selects a 45-degree bucket from ThrowAnims, signed by
 * side and mirrored for left-handers.
 */
using System;
using GameFramework;
using UnityEngine;
using PlayerSettings = GameFramework.PlayerSettings;

namespace Game
{
    public class ThrowManager
    {
		// Delay before checking if a turn is needed: avoid false positive if the fielder is still changing direction
		private readonly float Turn_Adjustment_Delay;

		// The amount of time taken to increase the TurnAdjustment value
		private readonly float Turn_Adjustment_Time = 0.5f;

		#region ThrowAnimSelection

		public class ThrowAnimData
		{
			public string Name;
			public float MinAngle;
			public float MaxAngle;
			public float ActualAngle;
		}

		/// <summary>
		/// Buckets are keyed by unsigned angle in degrees. Neighbouring ranges share their edges,
		/// and the scan stops at the first match, so an angle of exactly 22.5 falls in Throw_0.
		/// Throw_0 keeps ActualAngle 0, and Throw_180 uses -180, the one value UpdateThrow never
		/// flips.
		/// </summary>
		private static ThrowManager.ThrowAnimData[] ThrowAnims = new ThrowAnimData[]
		{
			new ThrowAnimData() { Name = "Throw_0",   MaxAngle = 22.5f },
			new ThrowAnimData() { Name = "Throw_45",  MinAngle = 22.5f,  MaxAngle = 67.5f, ActualAngle = 45f },
			new ThrowAnimData() { Name = "Throw_90",  MinAngle = 67.5f,  MaxAngle = 112.5f, ActualAngle = 90f },
			new ThrowAnimData() { Name = "Throw_135", MinAngle = 112.5f,  MaxAngle = 157.5f, ActualAngle = 135f },
			new ThrowAnimData() { Name = "Throw_180", MinAngle = 157.5f,  MaxAngle = 180f, ActualAngle = -180f },
		};

		public bool IsAnimStarted { get; set; }
		
		Fielder _fielder; 

		/// <summary>
		/// Linear scan that returns the first entry whose closed range holds the angle, or null if
		/// none does. GetThrowData passes the absolute value of a Vector3.Angle result, which lies
		/// in 0..180 and is covered by the table.
		/// </summary>
		private static ThrowManager.ThrowAnimData FindThrow(float angleInDegrees)
		{
			ThrowManager.ThrowAnimData turnAnimData = null;
			for (int i = 0; i < ThrowAnims.Length; i++)
			{
				if (angleInDegrees >= ThrowAnims[i].MinAngle && angleInDegrees <= ThrowAnims[i].MaxAngle)
				{
					turnAnimData = ThrowAnims[i];
					break;
				}
			}
			return turnAnimData;
		}

		#endregion ThrowAnimSelection

		private bool _canThrowBall = true;
		
        public ThrowManager(Fielder fielder)
        {
			_fielder = fielder;

			_fielder.StateThrowBallStatus.CurrentAnimationStatus = eAnimationStatus.Started;

			// PICKOFF
			if( _fielder.Throw.Type == eThrowType.PickOff ) {

				if(_fielder.Throw.LocationType == eThrowLocation.ke_PitchOut)
				{
					_throwAnimType = DefAnimHelper.AnimType.Pitch;
				}
				else
				{
					eThrowLocation baseLocation = _fielder.Throw.LocationType;

					// Left-handed throwers have first and third base swapped before the target is
					// written to the animator, mirroring the target side.
					if (_fielder.RightHanded == false)
					{
						if(baseLocation == eThrowLocation.ke_FirstBase)
						{
							baseLocation = eThrowLocation.ke_ThirdBase;
						}
						else if(baseLocation == eThrowLocation.ke_ThirdBase)
						{
							baseLocation = eThrowLocation.ke_FirstBase;
						}
					}

					// The animator receives the target as the integer value of the eThrowLocation
					// enum.
					_fielder.Mecanim.SetInt( DefAnimHelper.PickoffTargetHash, (int)baseLocation );
					_throwAnimType = DefAnimHelper.AnimType.Pickoff;
				}
			}
			else
			{
				_throwAnimType = DefAnimHelper.AnimType.Throw;
			}
        }
		
		private DefAnimHelper.AnimType _throwAnimType;

		#region Updating Turns

		public bool CanThrowBall()
		{

			bool tempCanThrow = true;
			bool result = _canThrowBall;
			
			// While the current layer-0 state carries the hard-turn tag, a throw is allowed only
			// once the animator reports a next state. Outside a hard turn the result is just
			// _canThrowBall.
			if (_fielder.Mecanim.GetCurrentAnimatorStateInfo(0).tagHash == DefAnimHelper.HardTurnTagHash)
			{
				if ( _fielder.Mecanim.GetNextAnimatorStateInfo(0).nameHash != 0) 
				{
					result &= tempCanThrow;
				}
				else
				{
					result = false;
				}
			}
			
			return result;
		}

		public void UpdateThrow(float deltaTime)
        {

			if (CanThrowBall())
			{ 
				// _canThrowBall is cleared below after the first success, so this block runs at
				// most once per ThrowManager.
				IsAnimStarted = true; 

				if(_throwAnimType == DefAnimHelper.AnimType.Pitch || _throwAnimType == DefAnimHelper.AnimType.Pickoff) 
				{
					if(_fielder.Throw.Type == eThrowType.PickOff)
					{
						_fielder.PitchStarted = true;

					}

				}
				else
				{
					int runningSpeed = (int)_fielder.MoveSpeedToAnimRunSpeed();

					if (!_fielder.IsAnimStatePlaying(DefAnimHelper.LoadedLocomotionStateHash))
					{
						runningSpeed = _fielder.Mecanim.GetInt(CommonAnimHelper.iRunningSpeedHash);
					}

					// Get the turn angle to decide which turn animation to play
					int throwDirection = 1;
					// Example: a target 90 degrees to the fielder's right gives Throw_90 and
					// direction 1, so the angle is 90 for a right-hander and -90 for a
					// left-hander. On the left side the direction is -1, giving -90 and 90.
					ThrowAnimData throwData = GetThrowData( _fielder, out throwDirection );
					int flippedAngle = (int)throwData.ActualAngle; 

					// 180 degree throw is not flippable
					if (flippedAngle != -180)   
					{
						flippedAngle *= throwDirection;
						if (!_fielder.RightHanded)
						{
							flippedAngle *= -1;
						}
					}

                    _fielder.SetThrowAnim(flippedAngle);
				}

				_fielder.SetIdleBlendValue(0, false);

				
				_fielder.StateThrowBallStatus.CurrentAnimationStatus = eAnimationStatus.Running;
				

				_canThrowBall = false;

				// Our root motion is turned off when on the outfield wall and needs to be turned back on so we can throw
				_fielder.Mecanim.applyRootMotion = !_fielder.IsNearTheFence;


				// This was a bandaid to issue where when pitching the ball was thrown along the face of the fielder
				// most likely because we was stopping the AI
				if(_throwAnimType == DefAnimHelper.AnimType.Throw)
				{
					// Ordinary throws start from ThrowAnyState unless the animator is currently in
					// the loaded-locomotion state. Pitch and pickoff types always play their own
					// state.
					if( _fielder.Mecanim.GetCurrentAnimatorStateInfo(0).nameHash != DefAnimHelper.LoadedLocomotionStateHash ) {
						_fielder.PlayAnim(DefAnimHelper.AnimType.ThrowAnyState);
					}
					else
					{
						_fielder.PlayAnim(_throwAnimType);
					}
				}
				else
				{
					_fielder.PlayAnim(_throwAnimType);
				}

			}
		}

		private ThrowManager.ThrowAnimData GetThrowData( Fielder fielder, out int throwDirection  )
		{
			//CALCULATE Angle
			Vector3 ball2FielderVector = fielder.ThrowPosition - fielder.GetPosition();
			float angle = Vector3.Angle( fielder.GetTransform_Forward(), ball2FielderVector );
			Vector3 unitVec = Vector3.Cross( fielder.GetTransform_Forward(), ball2FielderVector );

			//CALCULATE DIRECTION
			throwDirection = 1;
			// The cross product's y is positive when the target lies to the fielder's right in
			// Unity's left-handed frame and negative when it lies to the left.
			if ( unitVec.y < 0.0f )
			{
				throwDirection = -1;
			}

			angle *= throwDirection;

			//GET REACT DATA
			ThrowAnimData throwData = FindThrow( Mathf.Abs( angle) );

			return throwData; 
		}
		#endregion Updating Turns
    }
}
