/*
 * Decides when a moving agent should play a hard-turn animation and tracks that animation until it
 * ends. UpdateTurns is called each frame and moves through three phases. First it triggers the
 * HardTurn animation and sets its angle parameter. Then it waits until an animation tagged as a
 * hard turn is playing and enables root motion. Once that tag stops playing, it clears both flags
 * and disables root motion. It returns true while a turn is triggered or playing.
 * OverrideDisableTurns makes every call return false without changing the phase flags.
 */
using GameFramework;
using UnityEngine;
using PlayerSettings = GameFramework.PlayerSettings;

namespace Game
{
    public class TurnManager
    {
		#region TurnAnimSelection
		
		private class TurnAnimData
		{
			public string Name;
			public float MinTurnAngle;
			public float MaxTurnAngle;
			public float ActualTurnAngle;
			public float MinIncomingSpeed;
			public float MaxIncomingSpeed;
			public bool CanBeCanceled;
		}

		private static TurnManager.TurnAnimData[] TurnAnims = new TurnAnimData[]
		{
			new TurnAnimData() { Name = "Turn180_Run",   MinTurnAngle = 140f, MaxTurnAngle = 180f, ActualTurnAngle = 180f, MinIncomingSpeed = 0.1f, MaxIncomingSpeed = 100.0f },
			new TurnAnimData() { Name = "Turn180_Stand", MinTurnAngle = 140f, MaxTurnAngle = 180f, ActualTurnAngle = 180f, MaxIncomingSpeed = 0.1f },
			new TurnAnimData() { Name = "Turn180_Run",   MinTurnAngle = -180f, MaxTurnAngle = -140f, ActualTurnAngle = 180f, MinIncomingSpeed = 0.1f, MaxIncomingSpeed = 100.0f },
			new TurnAnimData() { Name = "Turn180_Stand", MinTurnAngle = -180f, MaxTurnAngle = -140f, ActualTurnAngle = 180f, MaxIncomingSpeed = 0.1f },
		};

		private const float SkipTurnCheckAngleThreshold = 999f;	// This is to skip the turn angle check if we know we want to trigger it.

		/// <summary>
		/// Returns the first row whose angle range and speed range both contain the inputs. Rows
		/// share the 0.1 speed edge, so at exactly 0.1 the Run row listed first wins. Negative
		/// speeds, and angles between -140 and 140, match no row.
		/// </summary>
		private bool FindTurn(float angleInDegrees, float normalizedSpeed, out TurnManager.TurnAnimData turnAnimData)
		{
			turnAnimData = null;

			for (int i = 0; i < TurnAnims.Length; i++)
			{
				if (angleInDegrees >= TurnAnims[i].MinTurnAngle && angleInDegrees <= TurnAnims[i].MaxTurnAngle &&
					normalizedSpeed >= TurnAnims[i].MinIncomingSpeed && normalizedSpeed <= TurnAnims[i].MaxIncomingSpeed)
				{
					turnAnimData = TurnAnims[i];
					return true;
				}
			}

			return false;
		}

		#endregion TurnAnimSelection


		#region Updating Turns

		private RBIAgent _agent;
		private bool _turnTriggered = false;
		private bool _turnPlaying = false;

		/// <summary>
		/// overide turn anim if this is set to true, then we will force the base runner to run straight
		/// </summary>
		public bool OverrideDisableTurns
		{
			get; set;
		}

		public TurnManager(MovementManager movementManager)
		{
			OverrideDisableTurns = false; 
		}
		
		/// <summary>
		/// Returns to the trigger phase and re-enables turns; root motion is left as it is.
		/// </summary>
		public void Reset()
		{
			_turnTriggered = false;
			_turnPlaying = false;

			OverrideDisableTurns = false;
		}

		public bool HardTurnNeeded( float turnAngle)
		{
			 // Returns true only when the magnitude is at least SkipTurnCheckAngleThreshold (999);
			 // an ordinary angle such as 170 returns false.
			 if( Mathf.Abs(turnAngle) < SkipTurnCheckAngleThreshold )
			 {
				return false;
			 }

			return true;
		}

		public bool UpdateTurns(RBIAgent agent, float turnAngle, float deltaTime)
		{
			_agent = agent;
			
			if (OverrideDisableTurns)
			{
				return false;
			}
			
			if (!_turnTriggered)
			{
				// No turn required, on track
				if( turnAngle == 0 )
				{
					return false;
				}

				// Turn not needed yet
				if( HardTurnNeeded( turnAngle) == false)
				{
					return false; 
				}

				TurnManager.TurnAnimData turnAnimData;
				bool turnFound = FindTurn(turnAngle, _agent.MovingSpeed, out turnAnimData);
			
				if (turnFound)
				{
					_turnTriggered = true;
					
					_agent.PlayAnim(DefAnimHelper.AnimType.HardTurn);
				
					
					// Every table row has ActualTurnAngle 180, so the animator receives the
					// unsigned angle here; for example, a turnAngle of -160 is sent as 160.
					if (turnAnimData.ActualTurnAngle == 180)
					{
						_agent.Mecanim.SetFloat(DefAnimHelper.TurnAngleHash, Mathf.Abs(turnAngle));
					}
					else
					{
						_agent.Mecanim.SetFloat(DefAnimHelper.TurnAngleHash, turnAngle);
					}
				}
			} 
			else if (_turnTriggered && !_turnPlaying)
			{
				// Root motion is enabled only once the tagged animation is actually playing, not
				// when it was requested.
				if (_agent.IsAnimPlaying(DefAnimHelper.HardTurnTagHash))
				{
					_turnPlaying = true;
					
					// Let hard turns use root motion
					_agent.Mecanim.applyRootMotion = true;
				}
				
				// Known issue (1749) found with this
				if (!_turnTriggered && !_turnPlaying && turnAngle > 0.0f) {
					Debug.LogError("Anim is not playing and turn is incomplete (issue 1749 still exist)");
				}
			}
			else if (_turnPlaying && !_agent.IsAnimPlaying(DefAnimHelper.HardTurnTagHash))
			{
				// Turning to the correct direction has finished, disable root motion. RBIAgent will control the ongoing motion.
				
				_turnTriggered = false;
				// Clearing both flags returns to the trigger phase, so the next call can start a
				// new turn.
				_turnPlaying = false;
				
				_agent.Mecanim.applyRootMotion = false;
			}
			
			return _turnTriggered || _turnPlaying;
		}
		#endregion Updating Turns
    }
}
