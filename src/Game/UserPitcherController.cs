/*
 * Turns a player's input into pitcher actions each frame. Execute samples the pitch and pick-off
 * buttons into held, pressed-this-frame and held-time values. It then moves the pitcher sideways
 * within a limit around its default spot, fires pick-off throws, and starts a pitch on a fresh
 * press while the ready-to-pitch animation plays. PitcherState gates the pitch: a pitch or
 * pick-off moves it out of Idle, and only Reset returns it there. In ranked games an idle pitcher
 * pitches automatically after a set delay.
 */
using UnityEngine;
using System.Collections.Generic;

using GameFramework;

namespace Game
{
	public class UserPitcherController : PitcherController
	{
		public UserPitcherController(Fielder pitcher) : base(pitcher)
		{
			// The device number selects both the input names and the user options; in online games
			// it may be the network-observer device.
			_deviceNumber = (int)ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserDefense().Device;

			// Built once here, so the pitch button name does not follow later scheme changes.
			_pitchInputStr = InputUtils.GetInputName( InputUtils.eInput.Pitching_Pitch, _deviceNumber );		

			_pickoffControlScheme = new List<ThrowControl>();
			ResetControlScheme();

			_battingCamera = ManagerSingleton<CameraManager>.Instance.GetCamera(CameraManager.CameraInstance.Main);
		}

		private string _pitchInputStr = null;
		private bool _pitchGetButton = false;
		private bool _pitchGetButtonDown = false;
		/// <summary>
		/// Seconds the pitch button has been held; zero means it was up on the previous frame,
		/// which is how a fresh press is detected.
		/// </summary>
		private float _pitchPressTime = 0.0f;
		private List<ThrowControl> _pickoffControlScheme = null;
		private int _deviceNumber;
		private Camera _battingCamera = null;
		/// <summary>
		/// Scheme the pick-off list was built for; Execute compares it with the network value and
		/// rebuilds the list when the two differ.
		/// </summary>
		private eFielderControlScheme _controlScheme;
		/// <summary>
		/// Seconds spent Idle in ranked mode, measured against the automatic pitch delay.
		/// </summary>
		private float _timeToThrow = 0.0f;
		/// <summary>
		/// Hash of the animator tag that must be current before a user pitch is accepted.
		/// </summary>
		private static readonly int _readyToPitchTagHash = Mecanim.StringToHash("ReadyToPitch");

		/// <summary>
		/// Pitching and the ranked timer need Idle, and so does CalculatePitcherDisplacement; a
		/// pitch or pick-off leaves Idle until Reset.
		/// </summary>
		private PitcherStates PitcherState { get; set; }

		/// <summary>
		/// Rebuilds the pick-off list from the current scheme. A network observer in an online game
		/// takes the scheme from network input; any other device takes it from its user's options.
		/// </summary>
		public override void ResetControlScheme ()
		{
			//pickofic
			_pickoffControlScheme.Clear();
			if (MultiplayerManager.IsOnlineGame && (GameFramework.eControllerDevice)_deviceNumber == eControllerDevice.ke_NetworkObserver)
			{
				_controlScheme = ManagerSingleton<MultiplayerManager>.Instance.NetworkInput.FielderControlScheme;
			}
			else
			{
				_controlScheme = ManagerSingleton<GlobalData>.Instance.Session.FindUser((GameFramework.Device)_deviceNumber).Options.FieldingControlScheme;
			}		
			// The classic scheme uses one pick-off button and reads the target base from the
			// stick; the other scheme maps one button to each of first, second and third base.
			if (_controlScheme == eFielderControlScheme.Classic)
			{				
				_pickoffControlScheme.Add( new ThrowControl(InputUtils.GetInputName( InputUtils.eInput.Pitching_PickOff, _deviceNumber ), eThrowLocation.ke_None ) );
			}
			else
			{				
				_pickoffControlScheme.Add( new ThrowControl(InputUtils.GetInputName( InputUtils.eInput.UI_Back, _deviceNumber ), eThrowLocation.ke_FirstBase ) );				
				_pickoffControlScheme.Add( new ThrowControl(InputUtils.GetInputName( InputUtils.eInput.UI_Action2, _deviceNumber ), eThrowLocation.ke_SecondBase ) );
				_pickoffControlScheme.Add( new ThrowControl(InputUtils.GetInputName( InputUtils.eInput.UI_Action1, _deviceNumber ), eThrowLocation.ke_ThirdBase ) );
			}
		}
		/// <summary>
		/// Runs the base update first, then scheme sync, ranked timer, input sampling, movement,
		/// pick-off and pitch, in that order, so the pick-off and pitch checks see this frame's
		/// button states.
		/// </summary>
		public override void Execute (float deltaTime)
		{
			base.Execute (deltaTime);

			// Override control scheme as you possibly can enter game in middle of game
			// in which case, you would miss the normal setting of the control scheme.
			if (MultiplayerManager.IsOnlineGame && (GameFramework.eControllerDevice)_deviceNumber == eControllerDevice.ke_NetworkObserver)
			{
				if (_controlScheme != ManagerSingleton<MultiplayerManager>.Instance.NetworkInput.FielderControlScheme)
				{
					ResetControlScheme();
				}
			}

			if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked && PitcherState == PitcherStates.Idle)
			{
				_timeToThrow += UnityEngine.Time.deltaTime;
				// Once the idle time reaches the ranked delay, AutomaticPitch moves the state out
				// of Idle, so the timer stops counting until Reset.
				if (_timeToThrow >= ManagerSingleton<BallGameModel>.Instance.RankConstants.DelayBeforeAutomaticPitch)
				{
					AutomaticPitch();
					_timeToThrow = 0.0f;
				}
			}

			//pitch inputs
			_pitchGetButton = InputManagerAbstractionLayer.Instance.GetButton( _pitchInputStr, false );
			// A press counts only on the frame the button goes down, because the held time is
			// still zero from the frame before. Example: for up, down, down, pressed-this-frame
			// gives false, true, false while the held time goes 0, dt, 2dt.
			_pitchGetButtonDown = _pitchGetButton && _pitchPressTime == 0;
			_pitchPressTime = _pitchGetButton ? _pitchPressTime + deltaTime : 0;

			//pick off inputs
			foreach (ThrowControl throwControl in _pickoffControlScheme)
			{
				// Each pick-off control gets the same held, pressed and held-time tracking as the
				// pitch button.
				throwControl.GetButton = InputManagerAbstractionLayer.Instance.GetButton( throwControl.InputStr, false );
				throwControl.GetButtonDown = throwControl.GetButton && throwControl.PressTime == 0;
				throwControl.PressTime = throwControl.GetButton ? throwControl.PressTime + deltaTime : 0;
			}

			//update move direction
			if (!Pitcher.IsPitching && Pitcher.HasBall)
			{
				UpdateMove(deltaTime);
			}

			//update pickoff throw
			UpdatePickOff();

			//update pitch
			if (ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime >= 0.01f &&
				Pitcher.HasBall && PitcherState == PitcherStates.Idle)
			{
				// Needs a fresh press, a base-layer animator state tagged ReadyToPitch and the
				// game in Play, on top of the outer checks for play time, ball possession and
				// Idle.
				if (Pitcher.Mecanim.GetCurrentAnimatorStateInfo(0).tagHash == _readyToPitchTagHash && _pitchGetButtonDown &&
				   ManagerSingleton<BallGameModel>.Instance.State == eBallGameState.Play)
				{					
					// CreatePitchData switches the state to Pitching, so further presses cannot
					// start another pitch.
					Pitcher.Pitch(CreatePitchData());
				}
			}
		}

		/// <summary>
		/// Restarts the ranked timer and makes the pitcher Idle again, which re-enables pitching
		/// and the other Idle-only steps.
		/// </summary>
		public override void Reset ()
		{
			//reset the automatic delay
			if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked)
			{_timeToThrow = 0;}

			base.Reset();

			PitcherState = PitcherStates.Idle;
		}

		/// <summary>
		/// Reads the stick quadrant at pitch time. Down picks a fast pitch, up a slow one, and any
		/// other quadrant a medium one; the calculator then picks a random pitch of that speed.
		/// </summary>
		protected override PitchData CreatePitchData()
		{			
			InputUtils.eInputQuadrant pitchQuadrant = InputUtils.GetInputQuadrant( _deviceNumber, true, false, false, false );
			
			PitchSpeedType speedType = PitchSpeedType.None;
			
			if (pitchQuadrant == InputUtils.eInputQuadrant.Down)
			{
				speedType = PitchSpeedType.Fast;
			}
			else if (pitchQuadrant == InputUtils.eInputQuadrant.Up)
			{
				speedType = PitchSpeedType.Slow;
			}
			else
			{
				speedType = PitchSpeedType.Medium;
			}
			
			// Because the state is set here, every pitch built through this method leaves Idle.
			PitcherState = PitcherStates.Pitching;			
			
			return ManagerSingleton<PitchCalculator>.Instance.GetRandomPitch(speedType, Pitcher);
		}

		/// <summary>
		/// Returns the first pick-off control pressed this frame, in list order, or null.
		/// </summary>
		private ThrowControl GetPickoffButtonDown ()
		{
			return _pickoffControlScheme.Find (s => s.GetButtonDown);
		}

		private eThrowLocation GetPickoffThrowLocation (ThrowControl buttonDown)
		{
			// Stays ke_None when no control was pressed.
			eThrowLocation throwLoc = eThrowLocation.ke_None;
			
			if (buttonDown != null)
			{
				// In the classic scheme the button only triggers the throw; the base
				// comes from the stick direction.
				if (_controlScheme == eFielderControlScheme.Classic)
				{
					throwLoc = InputUtils.GetTargetBaseFromQuandrant( _deviceNumber, false, false );
				}
				else
				{
					throwLoc = buttonDown.Location;
				}
			}
			
			return throwLoc;
		}

		/// <summary>
		/// Notifies the pitcher of the automatic pitch, then, unless the game is over, pitches with
		/// data from CreatePitchData, so the current stick still sets the speed.
		/// </summary>
		private void AutomaticPitch()
		{
			//do the pitch
			PitcherState = PitcherStates.Pitching;
			Pitcher.DispatchAutomaticPitch();
			if (!ManagerSingleton<BallGameModel>.Instance.IsGameOver)
			{
				PitchData pitch = ManagerSingleton<PitchCalculator>.Instance.GetRandomPitch(PitchSpeedType.Medium, Pitcher);
				Pitcher.Pitch(CreatePitchData());
			}
		}

		/// <summary>
		/// True when every active runner other than the batter has finished leading off, and also
		/// when there are no such runners.
		/// </summary>
		private bool AllRunnersLeadoffComplete ()
		{
			bool isComplete = true;
			
			foreach (Runner runner in ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ActiveRunnersWithoutBatter)
			{
				isComplete &= runner.IsLeadoffComplete;
			}
			
			return isComplete;
		}

		/// <summary>
		/// Runs only outside fielding mode. A pressed control fires a pick-off only when its base
		/// has a runner, all leads are done, and the pitcher holds the ball and is neither throwing
		/// nor pitching. Home plate is never a pick-off target.
		/// </summary>
		private void UpdatePickOff ()
		{
			if (!ManagerSingleton<BallGameModel>.Instance.FieldingMode)
			{
				ThrowControl throwControl = GetPickoffButtonDown();
				eThrowLocation throwLoc = GetPickoffThrowLocation( throwControl );
				
				bool checkPick = throwControl != null &&
					throwLoc != eThrowLocation.ke_HomePlate &&
						RunnerOnSelectedBase(throwLoc) &&
						Pitcher.HasBall &&
						AllRunnersLeadoffComplete();
				
				if (checkPick && !Pitcher.IsThrowing && !Pitcher.IsPitching)
				{
					// Sets the throw, then reports the pick-off intent and the throw to the game
					// model and marks the state PickOff.
					Pitcher.Throw.Set( eThrowType.PickOff, throwLoc );
					
					ManagerSingleton<BallGameModel>.Instance.DispatchPickOffIntent(throwLoc);
					ManagerSingleton<BallGameModel>.Instance.DispatchThrowBall(Pitcher.DefensivePosition, throwLoc, eThrowType.PickOff);
					
					PitcherState = PitcherStates.PickOff;				
				}
			}
		}

		/// <summary>
		/// Only while the pitcher owns the ball and is Idle, this returns stick x times movement
		/// speed times deltaTime along the pitcher's negated right axis in the XZ plane; otherwise
		/// it returns zero.
		/// </summary>
		public override Vector2 CalculatePitcherDisplacement (float deltaTime)
		{
			//move pitcher around when ball hasnt been thrown
			if (Baseball.Owner == Pitcher && PitcherState == PitcherStates.Idle)
			{
				float movement = InputUtils.GetInputDirection( _deviceNumber,
				                                              true, false, false, false, 
				                                              true, false ).x;

				return -Pitcher.transform.right.ToVector2XZ() * movement * Pitcher.PitcherMovementSpeed * deltaTime;
			}
			else
			{
				return Vector2.zero;
			}
		}

		/// <summary>
		/// True when a runner is at the targeted base. Home plate counts when any of the three
		/// bases has a runner; ke_None and any other location give false.
		/// </summary>
		public bool RunnerOnSelectedBase (eThrowLocation throwLocation)
		{
			if (throwLocation != eThrowLocation.ke_None)
			{
				ListExtension.Filter<Runner> runners = ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ActiveRunners;
				
				bool firstBaseRunner = 	runners.Exists( r => r.IsAtLocation(eBaseType.ke_FirstBase) );
				bool secondBaseRunner = runners.Exists( r => r.IsAtLocation(eBaseType.ke_SecondBase) );
				bool thirdBaseRunner =	runners.Exists( r => r.IsAtLocation(eBaseType.ke_ThirdBase) );
				
				if (throwLocation == eThrowLocation.ke_FirstBase && firstBaseRunner)
				{
					return true;
				}
				
				if (throwLocation == eThrowLocation.ke_SecondBase && secondBaseRunner)
				{
					return true;
				}
				
				if (throwLocation == eThrowLocation.ke_ThirdBase && thirdBaseRunner)
				{
					return true;
				}
				
				if (throwLocation == eThrowLocation.ke_HomePlate)
				{
					if (firstBaseRunner || secondBaseRunner || thirdBaseRunner)
					{
						return true;
					}
				}
			}
			
			return false;
		}

		/// <summary>
		/// Moves the pitcher along the strike zone's right axis by stick x, then clamps the result
		/// to a circle of PitcherMoveMaxDistance around the default pitcher position.
		/// </summary>
		private void UpdateMove (float deltaTime)
		{
			//move pitcher around when ball hasnt been thrown
			if (!ManagerSingleton<BallGameModel>.Instance.FieldingMode)
			{
				float moveDistance = 0.0f;
				Vector2 pitcherDisplacement = Vector2.zero;
				
				Vector2 move = InputUtils.GetInputDirection( _deviceNumber, true, false, false, false, true, false );
				
				Vector3 moveDir = ManagerSingleton<BallGameModel>.Instance.StrikeZoneCollider.transform.right;
				
				
				move.y = 0;	// Remove the y component since this is left/right
				float inputMag = move.magnitude;
				// With y removed the magnitude is just the size of x, so stick x under 0.1 in size
				// gives no movement.
				if (inputMag < 0.1f)	// make it zero if essentially zero
				{
					move = Vector2.zero;
				}
				
				moveDistance = move.x * Pitcher.PitcherMovementSpeed;
				
				pitcherDisplacement = (moveDistance*moveDir.normalized*deltaTime).ToVector2XZ();
				
				
				
				Vector2 desiredPosition = ManagerSingleton<BallGameModel>.Instance.GetFielderDefaultPosition(eDefensePosition.ke_Pitcher).position.ToVector2XZ();
				
				Vector2 position = pitcherDisplacement;
				
				Vector2 checkPosition = Pitcher.GetXZPosition() + position;
				Vector2 distance = checkPosition - desiredPosition;
				
				// Example: with a maximum distance of 2 and a candidate 3 units from the default
				// spot, the position is pulled back along the same direction to 2 units away.
				if (distance.sqrMagnitude > Pitcher.PitcherMoveMaxDistance * Pitcher.PitcherMoveMaxDistance)
				{
					checkPosition = (distance.normalized * Pitcher.PitcherMoveMaxDistance) + desiredPosition;
				}
				
				// Stores the clamped position in PitcherPosition as well as applying it to the
				// pitcher.
				PitcherPosition = checkPosition;
				Pitcher.SetPosition_XZ(checkPosition.ToVector3XZ());
			}
		}

		//====================
		//Input Controls
		private enum ePitcherInput
		{
			Pitch = 0,
			PickOff = 1,
		}
	}
}
