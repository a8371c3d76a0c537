/*
 * Drives the batter during an at-bat: a BatterController holds one Runner and moves its
 * BattingState between Idle, Swinging and Bunting, stamping each change with the play time so
 * swings can time out or be aborted. The user subclass reads buttons and stick each frame, turns
 * the stick into a displacement inside the batter's box, and runs a small state machine that
 * starts a swing or bunt only when the animator allows it. The base class listens for dead balls
 * and foul tips to track fouls and reset. AiBatterInfo holds values shown in the debug menu.
 * Dispose must be called to unsubscribe.
 */
using System;
using GameFramework;
using GameFramework.debug;
using Game;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Settable properties exposed to the debug menu through DebugMenuInspect.
	/// </summary>
	public class AiBatterInfo
	{
		public AiBatterInfo()
		{
		}
		
		[DebugMenuInspect("No name", "No Category")]
		public float PositionOffset { get; set; }
		[DebugMenuInspect("No name", "No Category")]
		public float SwingTimingOffset { get; set; }
		[DebugMenuInspect("No name", "No Category")]
		public float AverageVerticalLaunchAngle { get; set; }
		[DebugMenuInspect("No name", "No Category")]
		public string StrikeZone { get; set; }
		[DebugMenuInspect("No name", "No Category")]
		public float ZSwingPercent { get; set; }
		[DebugMenuInspect("No name", "No Category")]
		public float OSwingPercent { get; set; }
		[DebugMenuInspect("No name", "No Category")]
		public float SwingPercent { get; set; }
	}

    public abstract class BatterController : Controller
    {
        /// <summary>
        /// Stores the runner as the batter and subscribes to dead-ball and foul-tip events, which
        /// Dispose removes.
        /// </summary>
        public BatterController(Runner runner)
        {
            Batter = runner;
            ManagerSingleton<BallGameModel>.Instance.OnBallDead += OnBallDead;
            ManagerSingleton<BallGameModel>.Instance.OnFoulTip += OnFoulTip;
        }

        public Runner Batter { get; private set; }
        /// <summary>
        /// Play time of the last accepted SetState; swing timing is measured from it.
        /// </summary>
        protected float StateStartTime { get; private set; }

        // Input vector, legal values go from (-1,-1) to (1,1), centered at (0,0). Values correspond to
        // the batter's location in the battingbox: x=0 for inside left corner, x=1 for outside right corner, y=1 for backline and y=-1 for front-line.
        // It is determined in the state update and the same value is used to calculate displacement and swing direction, but uses different coordinate systems and vectors.
        public Vector2 BattingInput { get; set; }
        // Displacement to be applied to batter from input in xz-plane.
        public Vector3 Displacement { get; protected set; }

        /// <summary>
        /// Set by OnBallDead for foul balls and cleared by Reset.
        /// </summary>
        protected bool IsFoulBall { get; set; }

		private bool _batterReadyToSubstitute = true;

		public bool BatterReadyToSubstitute
		{
			get { return _batterReadyToSubstitute; }
			set { _batterReadyToSubstitute = value;}
		}

        /// <summary>
        /// Starts as an empty handler so SetState can invoke it without a null check.
        /// </summary>
        public System.Action<BattingState> OnSetState = (_) => { };

        public override void Dispose()
        {
            ManagerSingleton<BallGameModel>.Instance.OnBallDead -= OnBallDead;
            ManagerSingleton<BallGameModel>.Instance.OnFoulTip -= OnFoulTip;
            base.Dispose();
        }


        /// <summary>
        /// Both limits are in CurrentPlayTime units after StateStartTime: a swing can be aborted
        /// during its first 0.1 and ends after 0.9.
        /// </summary>
        private static readonly float _kNormalSwingDuration = 0.9f;
        private static readonly float _kNormalSwingAbortLimit = 0.1f;
        /// <summary>
        /// Once the current state can no longer be aborted and the ball has been pitched, the
        /// batter is recorded as having swung. Idle is always abortable, so this only happens
        /// during a committed swing or bunt.
        /// </summary>
        public virtual void Execute(float deltaTime)
        {
            if (IsAbortable() == false)
            {
				if (ManagerSingleton<BallGameModel>.Instance.WasBallPitched == true &&
					Batter.Swung == false)
                {
                    Batter.Swung = true;
                }
            }
        }

        protected void SetState(BattingState state)
        {
            // Listeners are told of every request, even one dropped by the check below.
            var isSwinging = state == BattingState.Swinging || state == BattingState.Bunting;
            OnSetState.Invoke(state);
            // Swing or bunt requests are ignored while fielding or after the ball is caught,
            // leaving the state and its start time unchanged.
            if (isSwinging && (ManagerSingleton<BallGameModel>.Instance.FieldingMode || ManagerSingleton<BallGameModel>.Instance.Baseball.IsCaught))
            {
                return;
            }

            Batter.BattingState = state;
            StateStartTime = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;
        }


        /// <summary>
        /// True only for a swing that has lasted its full duration: started at 10.0, ready from
        /// 10.9.
        /// </summary>
        protected bool IsReadyForTransition()
        {
            if (Batter.BattingState == BattingState.Swinging)
            {
                var time = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;
                return (time >= StateStartTime + _kNormalSwingDuration);
            }
            return false;
        }


        /// <summary>
        /// A swing is abortable for its first 0.1, so one started at 10.0 is abortable before 10.1.
        /// A bunt stays abortable while the ball is still ahead of the batter along the batter
        /// boxes' forward direction. Any other state counts as abortable.
        /// </summary>
        public bool IsAbortable()
        {
            if (Batter.BattingState == BattingState.Swinging)
            {
                var time = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;
                return (time < StateStartTime + _kNormalSwingAbortLimit);
            }
            else if (Batter.BattingState == BattingState.Bunting)
            {
                var toBatterDisp = ManagerSingleton<BallGameModel>.Instance.Baseball.GetPosition() - Batter.GetPosition();
                // Flag to abort until ball is on front-side of batter.
                return (Vector3.Dot(toBatterDisp, ManagerSingleton<BallGameModel>.Instance.BatterBoxes.Forward) > 0f);
            }
            return true;
        }

		/// <summary>
		/// Clears the swing and foul flags and returns to Idle; Idle is never blocked by SetState's
		/// check.
		/// </summary>
		public override void Reset ()
		{
			base.Reset ();
			Batter.Swung = false;
			IsFoulBall = false;
			SetState(BattingState.Idle);
		}


        /// <summary>
        /// A foul tip restarts the batter as for a new pitch.
        /// </summary>
        private void OnFoulTip()
        {
            Reset();
        }


        private void OnBallDead(eDeadBallType deadBallType)
        {
            if (deadBallType == eDeadBallType.Foul)
            {
                IsFoulBall = true;
            }
            else
            {
                IsFoulBall = false;
            }
        }

        /// <summary>
        /// A right-handed batter is given the left box's position; a left-handed batter gets the
        /// right box.
        /// </summary>
        protected Vector3 GetBattingBoxCenter()
        {
            BatterBoxes battingBoxes = ManagerSingleton<BallGameModel>.Instance.BatterBoxes;
            return ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.BattingRightHanded 
                ? battingBoxes.LeftBoxPosition : battingBoxes.RightBoxPosition;
        }
    }

    /// <summary>
    /// Adds nothing to the base class; only the shared state handling applies.
    /// </summary>
    public class NetworkBatterController : BatterController
    {
        public NetworkBatterController(Runner runner)
            : base(runner)
        {
        }

    }

    public class UserBatterController : BatterController
    {
        public UserBatterController(Runner runner)
            : base(runner)
        {
            // The device used to read buttons and stick comes from the user's offense setup.
            _device = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserOffense().Device;

            runner.RealBatSupported = true; // true enables the realbat in the traintrack bone, false trys to override the bone.

        }
        
        private GameFramework.Device _device;
        

        //Button 
        bool _swingGetButton;
        bool _swingGetButtonDown;
        float _swingPressTime;
        bool _buntGetButton;
        bool _buntGetButtonDown;
        float _buntPressTime;

        private string SwingInputStr
        {
            get { return InputUtils.GetInputName(InputUtils.eInput.Batting_Swing, (int)_device); }
        }

        private string BuntInputStr
        {
            get { return InputUtils.GetInputName(InputUtils.eInput.Batting_Bunt, (int)_device); }
        }

        public override void Execute(float deltaTime)
        {
            base.Execute(deltaTime);

            // Input Button Down/ Up / Held
            _swingGetButton = InputManagerAbstractionLayer.Instance.GetButton(SwingInputStr, false);
            // The press edge is detected before the press time grows: the first held frame sees a
            // time of 0 and reports a press, later frames do not, and releasing resets the time to
            // 0.
            _swingGetButtonDown = _swingGetButton && _swingPressTime == 0.0f;
            _swingPressTime = _swingGetButton ? _swingPressTime + deltaTime : 0.0f;
            _buntGetButton = InputManagerAbstractionLayer.Instance.GetButton(BuntInputStr, false);
            _buntGetButtonDown = _buntGetButton && _buntPressTime == 0.0f;
            _buntPressTime = _buntGetButton ? _buntPressTime + deltaTime : 0.0f;

            //Joystick Input
            {
				// Natural mobile controls read the stick with different input options than other
				// control types.
				if (ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.MobileControlType == eMobileControlType.Natural)
				{
					BattingInput = InputUtils.GetInputDirection((int)_device, false);
				}
				else
				{
					BattingInput = InputUtils.GetInputDirection((int)_device, false, false, false, false, true);
				}

                // Normalized combined direction; a zero input gives a zero vector, so the
                // displacement is zero.
                Vector3 movementDirection = (BattingInput.x*SimMathConstants.LeftOfHomePlate +
                                             BattingInput.y*SimMathConstants.InFrontOfHomePlate).normalized;

                // Finally calculate actual displacement on the ground-plane.
                BatterBoxes battingBoxes = ManagerSingleton<BallGameModel>.Instance.BatterBoxes;
                // Each axis uses its own speed and input magnitude: projection onto the box's
                // forward scaled by |y| and the vertical speed, plus projection onto its right
                // scaled by |x| and the lateral speed, all times deltaTime.
                Displacement =
					Vector3.Project(movementDirection, battingBoxes.Forward) * Mathf.Abs(BattingInput.y) * Batter.BatterVerticalMovementSpeed * deltaTime +
                    Vector3.Project(movementDirection, battingBoxes.Right)   * Mathf.Abs(BattingInput.x) * Batter.BatterLateralMovementSpeed * deltaTime;
            }

            // Input state machine
            {
                // A swing or bunt can begin only from Idle while animator layer 0 is in a state
                // tagged as able to swing; a swing press wins over a bunt press in the same frame.
                if (Batter.BattingState == BattingState.Idle 					
					&& Batter.Mecanim.GetCurrentAnimatorStateInfo(0).tagHash == OffAnimHelper.CanSwingTagHash)
                {
                    Batter.HoldBack = false;

                    if (_swingGetButtonDown)
                    {
                        SetState(BattingState.Swinging);
                    }
                    else if (_buntGetButtonDown)
                    {
                        SetState(BattingState.Bunting);
                    }
                }
                else
                {
                    // A state is aborted when its input is no longer active and IsAbortable still
                    // allows it; HoldBack marks only an aborted swing, not a bunt or a completed
                    // swing. In Idle, IsStateActive is true and nothing happens here.
                    var abortSwingState = !IsStateActive() && IsAbortable();

                    if (IsReadyForTransition() || abortSwingState)
                    {
                        Batter.HoldBack = (abortSwingState && Batter.BattingState == BattingState.Swinging);

                        SetState(BattingState.Idle);
                    }
                }
            }


            // The batter's current action, if any, runs after this frame's state changes.
            if (Batter.CurrentAction != null)
            {
                Batter.CurrentAction.ExecuteUser(deltaTime);
            }
        }


        // Whether or not the current state action is still in effect, such as if the swing button is held for swinging.
        private bool IsStateActive()
        {
            // A swing stays active while the swing button is held, so releasing it in the first
            // 0.1 aborts it; a bunt stays active until the bunt button is pressed again. Idle
            // counts as active.
            if (Batter.BattingState != BattingState.Idle)
            {
                switch (Batter.BattingState)
                {
                    case BattingState.Bunting:
                        return !_buntGetButtonDown;
                    case BattingState.Swinging:
                        return _swingGetButton;
                }
            }
            return true;
        }
    }
}
