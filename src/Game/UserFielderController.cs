/*
 * Turns one device's input into movement and throws for a user-controlled fielder. Each Execute
 * first refreshes the held, just-pressed and press-time state of every throw button, then either
 * drives the focused fielder (movement, base coverage, throwing) or, when unfocused, lets a cutoff
 * fielder pick its relay target. SetControlScheme builds the button list from the user's options,
 * or from the network input for a network client, and is rerun when that network scheme changes. A
 * recorded throw press combined with a stick flick inside a time window upgrades a throw to a fast
 * one.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


namespace Game
{
    public class UserFielderController : BaseFielderController
    {
        /// <summary>
        /// Multiplies stick magnitude in UpdateMovement, so a tilt of 0.5 or more already gives
        /// full speed (0.5 × 2 = 1).
        /// </summary>
        private const float kVirtualJoystickSensibility = 2f;

        /// <summary>
        /// Polled each Execute in list order and rebuilt by SetControlScheme; the cutoff control is
        /// always last, giving 2 entries in Classic and 5 otherwise.
        /// </summary>
        private List<ThrowControl> _throwControlScheme = new List<ThrowControl>();

        private eFielderControlScheme _controlScheme;

        private bool _cancelCutoffButton;
        /// <summary>
        /// Starts at negative infinity so the elapsed-time test in IsFastThrowPossible fails until
        /// UpdateFastThrow records a press.
        /// </summary>
        private float _lastThrowPressTime;
        private Camera _fieldingCamera;

        /// <summary>
        /// Updated from UpdateFastThrow and UpdateThrow and queried by IsFastThrowPossible for a
        /// flick toward a quadrant.
        /// </summary>
        private StickFlick _stickFlick;

        private int _deviceNumber;

        /// <summary>
        /// Same left-bumper input that SetControlScheme assigns to the cutoff throw control.
        /// </summary>
        private string CancelCutoffStr { get { return InputUtils.GetInputName(InputUtils.eInput.UI_LeftBumper, _deviceNumber); } }

        /// <summary>
        /// SetControlScheme runs last because it needs _deviceNumber to pick the user and the input
        /// names.
        /// </summary>
        public UserFielderController(Fielder fielder, Camera fieldingCamera, int deviceNumber) : base(fielder)
        {
            _deviceNumber = deviceNumber;
            _fieldingCamera = fieldingCamera;
            _stickFlick = new StickFlick(_deviceNumber);
            _lastThrowPressTime = float.NegativeInfinity;

            SetControlScheme();
        }

        public void SetControlScheme()
        {
            // Clearing first keeps repeated calls from Execute from stacking duplicate controls.
            _throwControlScheme.Clear();

            // A network client takes its scheme from the network input; any other device uses its
            // local session user's fielding option.
            if(MultiplayerManager.IsOnlineGame && _deviceNumber == (int)GameFramework.Device.Network_Client)
            {
                _controlScheme = ManagerSingleton<MultiplayerManager>.Instance.NetworkInput.FielderControlScheme;
            }
            else
            {
                User fieldingUser = ManagerSingleton<GlobalData>.Instance.Session.FindUser((GameFramework.Device)_deviceNumber);
                _controlScheme = fieldingUser.Options.FieldingControlScheme;
            }

            // Classic has one throw button with no fixed target, resolved later from the stick
            // quadrant; the other scheme gives each base its own button.
            if(_controlScheme == eFielderControlScheme.Classic)
            {
                _throwControlScheme.Add(new ThrowControl(InputUtils.GetInputName(InputUtils.eInput.Fielding_Throw, _deviceNumber), eThrowLocation.ke_None));
            }
            else
            {
                _throwControlScheme.Add(new ThrowControl(InputUtils.GetInputName(InputUtils.eInput.UI_Back, _deviceNumber), eThrowLocation.ke_FirstBase));  
                _throwControlScheme.Add(new ThrowControl(InputUtils.GetInputName(InputUtils.eInput.UI_Action2, _deviceNumber), eThrowLocation.ke_SecondBase));  
                _throwControlScheme.Add(new ThrowControl(InputUtils.GetInputName(InputUtils.eInput.UI_Action1, _deviceNumber), eThrowLocation.ke_ThirdBase));  
                _throwControlScheme.Add(new ThrowControl(InputUtils.GetInputName(InputUtils.eInput.UI_Select, _deviceNumber), eThrowLocation.ke_HomePlate));
            }

            // The cutoff control is added under both schemes.
            _throwControlScheme.Add(new ThrowControl(InputUtils.GetInputName(InputUtils.eInput.UI_LeftBumper, _deviceNumber), eThrowLocation.ke_Cutoff));
        }

        /// <summary>
        /// Returns the first control, in list order, whose button went down on the frame Execute
        /// last polled, or null; if two go down together the earlier entry wins, e.g. first base
        /// over second.
        /// </summary>
        private ThrowControl GetThrowButtonDown()
        {
            return _throwControlScheme.Find(s => s.GetButtonDown);
        }

        // Translates the button  pressed to a location 
        private eThrowLocation GetThrowLocation(ThrowControl buttonDown)
        {
            var throwLocation = eThrowLocation.ke_None;

            if(buttonDown != null)
            {
                throwLocation = buttonDown.Location;
                // A ke_None location comes from the Classic throw button, so the target is read
                // from the stick quadrant, falling back to first base.
                if(throwLocation == eThrowLocation.ke_None)
                {
                    eThrowType throwType = eThrowType.OutAttempt;
                    throwLocation = GetThrowLocationTypeFromInput(throwType);
                }
            }

            return throwLocation;
        }

        /// <summary>
        /// Records the play time of any throw press so a flick within the window can make
        /// IsFastThrowPossible true; it reads the button state Execute last set and changes none of
        /// it.
        /// </summary>
        public void UpdateFastThrow()
        {
            _stickFlick.Update();
           
            ThrowControl buttonDown = GetThrowButtonDown();

            if(buttonDown != null)
            {
                _lastThrowPressTime = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;
            }
        }

        public override void Execute(float deltaTime)
        {
            base.Execute(deltaTime);

            // Check if the network input's control scheme has changed
            if(MultiplayerManager.IsOnlineGame && _deviceNumber == (int)GameFramework.Device.Network_Client && _controlScheme != ManagerSingleton<MultiplayerManager>.Instance.NetworkInput.FielderControlScheme)
            {
                SetControlScheme();
            }

            // Edge detection per control: GetButtonDown is true only while PressTime is still 0,
            // which happens only on the first held frame. Example: holding at deltaTime 0.016
            // gives down true and PressTime 0.016 on frame one, then down false on frame two;
            // release resets PressTime to 0.
            for (int i = 0; i < _throwControlScheme.Count; ++i)
            {
                ThrowControl control = _throwControlScheme[i];
                control.GetButton = InputManagerAbstractionLayer.Instance.GetButton(control.InputStr);
                control.GetButtonDown = control.GetButton && 0f == control.PressTime;
                control.PressTime = control.GetButton ? control.PressTime + deltaTime : 0f;
            }

            // Direct control applies only when focused and neither forced to AI nor in assisted
            // fielding; otherwise only the cutoff relay input is handled.
            if (FielderIsFocused && !ForceAIControll && !AssistedFielding)
            {
                ExecuteFocusedFielder();
            }
            else
            {
                ExecuteUnfocusedFielder();
            }
        }

        /// <summary>
        /// Movement first, then base-cover bookkeeping, then throwing.
        /// </summary>
        private void ExecuteFocusedFielder()
        {
            UpdateMovement();
            CoverExitedBases();
            UpdateThrow();
        }

        /// <summary>
        /// When the fielder has left the cover-exit radius of the base it last touched and has no
        /// assigned base, it gives up that base and, unless the base is already covered or
        /// assigned, the dispatcher sends another available fielder to cover it.
        /// </summary>
        private void CoverExitedBases()
        {
            if (ManagerSingleton<BallGameModel>.Instance.FieldingMode && !ManagerSingleton<BallGameModel>.Instance.IsBallDead && Fielder.LastTouchingBase != eBaseType.ke_None && 
                !Fielder.IsInCoverExitRadius(Fielder.LastTouchingBase) && Fielder.AssignedBase == eBaseType.ke_None)
            {
                Base bt = ManagerSingleton<BallGameModel>.Instance.Bases[(int)Fielder.LastTouchingBase];

                // Matched by defensive position, so only this fielder's own claim on the base is
                // cleared.
                if (bt.DefendingFielder != null && bt.DefendingFielder.DefensivePosition == Fielder.DefensivePosition)
                {
                    bt.DefendingFielder = null;
                }

                if (!ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.IsBaseCoveredOrAssignedCoverage(Fielder.LastTouchingBase))
                {
                    ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.CoverBase(
                        ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.GetAvailableFieldersForCover(Fielder.LastTouchingBase, Fielder), Fielder.LastTouchingBase);
                }
            }
        }

        private void ExecuteUnfocusedFielder()
        {
            // While unfocused, only a cutoff fielder reacts to input.
            if (Fielder.IsCutoff)
            {
                _cancelCutoffButton = InputManagerAbstractionLayer.Instance.GetButton(CancelCutoffStr);

                // Clears any pending relay target on every frame the button is held; UpdateCutoff
                // runs afterwards in the same frame and may set a new one.
                if (_cancelCutoffButton)
                {
                    ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.CutoffThrowLocation = eThrowLocation.ke_None;
                }

                UpdateCutoff();
            }
        }

        private void UpdateThrow()
        {
            // No throws are taken once the half-inning is over.
            if (ManagerSingleton<BallGameModel>.Instance.IsHalfInningOver())
            {
                return;
            }

            BallGameModel model = ManagerSingleton<BallGameModel>.Instance;

            // Throw handling needs the ball in hand, no pitcher run-up animation and no throw
            // already under way.
            if (Fielder.HasBall && Fielder.StateCatchBallStatus.CurrentAnimationStatus != Fielder.PitcherRunupStatus && Fielder.IsThrowing == false)
            {
                _stickFlick.Update();

                // A pending relay target means this cutoff fielder now holds the ball and throws
                // on to it without a press; clearing both relay fields afterwards makes it fire
                // once.
                if (model.FielderDispatcher.CutoffThrowLocation != eThrowLocation.ke_None)
                {
                    if (!Fielder.IsThrowing && Fielder.IsCutoff && model.FielderDispatcher.CutoffThrowLocation != eThrowLocation.ke_None)
                    {
                        // Out opportunities are built first, so fielder's choice is judged against
                        // the relay target's base.
                        CreateOutOpportunities();
                        CheckWasFieldersChoice(ListOutOpportunities, model.FielderDispatcher.CutoffThrowLocation.GetBase());
                        Fielder.Throw.Set(eThrowType.OutAttempt, ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.CutoffThrowLocation);
                        model.FielderDispatcher.CutoffThrowLocation = eThrowLocation.ke_None;
                        model.FielderDispatcher.ThrewToCutoff = false;
                    }
                }
                else if (!Fielder.IsThrowing)
                {
                    ThrowControl buttonDown = GetThrowButtonDown();

                    if(buttonDown != null)
                    {
                        var throwType = eThrowType.OutAttempt;

                        eThrowLocation locationType = GetThrowLocation(buttonDown);
                        // A cutoff throw needs a non-infielder thrower and an existing cutoff
                        // fielder; otherwise the cutoff press is dropped.
                        bool cutoffAvailable = !Fielder.IsInfielder() && ManagerSingleton<BallGameModel>.Instance.GetCutoffFielder() != null;

                        if (locationType == eThrowLocation.ke_Cutoff && !cutoffAvailable)
                        {
                            locationType = eThrowLocation.ke_None;
                        }

                        // A press for the base the fielder already stands on is ignored.
                        if(locationType != eThrowLocation.ke_None && Fielder.CurrentTouchingBase != locationType.GetBase())
                        {
                            // Fast when the stick flicked toward this target's quadrant within the
                            // window since the last press.
                            if (IsFastThrowPossible(locationType))
                            {
                                throwType = eThrowType.FastOutAttempt;
                            }
                            bool isFaster = false;
                            if (locationType != eThrowLocation.ke_Cutoff)
                            {
                                // When going through the cutoff is judged faster, the fielder's
                                // choice check is left until the cutoff throws on.
                                isFaster = GetFasterToCutoff(Fielder, locationType, throwType);
                                if (!isFaster)
                                {
                                    CreateOutOpportunities();
                                    CheckWasFieldersChoice(ListOutOpportunities, locationType.GetBase());
                                }
                            }
                            // Only positions from ke_LeftField onward in enum order relay.
                            // Example: a left fielder presses third with isFaster true, so third
                            // is parked as CutoffThrowLocation, the ball goes to the cutoff, and
                            // the cutoff later throws to third.
                            if (Fielder.DefensivePosition >= eDefensePosition.ke_LeftField && isFaster)
                            {
                                model.FielderDispatcher.CutoffThrowLocation = locationType;
                                locationType = eThrowLocation.ke_Cutoff;
                                model.FielderDispatcher.ThrewToCutoff = true;
                            }
                            else
                            {
                                model.FielderDispatcher.ThrewToCutoff = false;
                            }
                            Fielder.Throw.Set(throwType, locationType);
                        }
                    }
                    else
                    {
                        // With no new press, the halo wedge shows the target of a throw already
                        // set but not yet dispatched, or is hidden if there is none.
                        eThrowLocation throwLocation = Fielder.Throw.LocationType;

                        if (throwLocation != eThrowLocation.ke_None)
                        {
                            Fielder.EnableHaloWedge(true);

                            float fAngle = 180.0f;
                            float fUp = 0.0f;
                            int wedgeSide = 0;

                            switch (throwLocation)
                            {
                                case eThrowLocation.ke_FirstBase:
                                    wedgeSide = 1;
                                    break;
                                case eThrowLocation.ke_SecondBase:
                                    wedgeSide = 2;
                                    break;
                                case eThrowLocation.ke_ThirdBase:
                                    wedgeSide = 3;
                                    break;
                                default:
                                    break;
                            }

                            // Home plate points straight back and each base along the base path
                            // turns the wedge a further -90 degrees, so first base points right,
                            // second ahead and third left, as the stick quadrants do; the result
                            // is rotated into camera space.
                            fAngle += wedgeSide * -90.0f;

                            // Example: first base gives 180 − 90 = 90 degrees, so sin 1 and cos 0
                            // give (1, 0, 0) before camera rotation; home stays at 180 and gives
                            // (0, 0, −1).
                            float x = Mathf.Sin(fAngle * Mathf.Deg2Rad);
                            float z = Mathf.Cos(fAngle * Mathf.Deg2Rad);

                            Vector3 forward = new Vector3(x, fUp, z);
                            forward = _fieldingCamera.transform.TransformDirection(forward);

                            // Atan2(x, z) turns the world direction into a heading in degrees,
                            // measured from +Z toward +X.
                            float targetAngle = (Mathf.Atan2(forward.x, forward.z) * Mathf.Rad2Deg);
                            Fielder.SetHaloThrowDirection(targetAngle);
                        }
                        else
                        {
                            Fielder.EnableHaloWedge(false);
                        }
                    }
                }

                // A throw still waiting to be dispatched becomes a fast one when the flick comes
                // after the press.
                if (Fielder.Throw.Type == eThrowType.OutAttempt)
                {
                    // The location already stored on the throw decides the flick quadrant that is
                    // checked.
                    if (IsFastThrowPossible(Fielder.Throw.LocationType))
                    {
                        Fielder.Throw.Type = eThrowType.FastOutAttempt;
                    }
                }

                // Dispatch waits until the catch state allows a new action, a throw target is set
                // and no throw-ball action is current, so a target chosen during the catch is
                // dispatched later.
                if (Fielder.IsThrowing == false && Fielder.StateCatchBallStatus.CanChangeAction && Fielder.ThrowingToLocation && Fielder.IsCurrentActionThrowBall == false)
                {
                    model.DispatchThrowBall(Fielder.DefensivePosition, Fielder.Throw.LocationType, Fielder.Throw.Type);
                }
            }
        }

        /// <summary>
        /// While a throw to the cutoff is under way and this fielder is the cutoff, any throw press
        /// retargets the relay from the stick quadrant; as OutAttempt falls back to first base, a
        /// press with the stick centred picks first base.
        /// </summary>
        private void UpdateCutoff()
        {
            ThrowControl buttonDown = GetThrowButtonDown();

            if (ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.ThrewToCutoff && Fielder.IsCutoff)
            {
                if(buttonDown != null)
                {
                    eThrowLocation locationType = GetThrowLocationTypeFromInput(eThrowType.OutAttempt);

                    if (locationType != eThrowLocation.ke_None)
                    {
                        ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.CutoffThrowLocation = locationType;
                    }
                }
            }
        }

        /// <summary>
        /// Both tests share one window: the last press must be at most UserInputFastThrowFlickTime
        /// ago, and a flick toward the target's quadrant must fall within that time. Example: with
        /// a 0.3 s window and a press at 10.0, play time 10.2 passes (0.2 ≤ 0.3) and 10.4 fails.
        /// Cutoff and None map to no quadrant.
        /// </summary>
        private bool IsFastThrowPossible(eThrowLocation throwLocation)
        {
            return ((CurrentPlayTime - _lastThrowPressTime <= Fielder.FielderConstants.UserInputFastThrowFlickTime) && 
                _stickFlick.HasFlicked(Fielder.FielderConstants.UserInputFastThrowFlickTime, GetQuadrantFromLocationType(throwLocation)));
        }

        // Gets the target base from the input quadrant
        private eThrowLocation GetThrowLocationTypeFromInput(eThrowType throwType)
        {
             var throwLocation = InputUtils.GetTargetBaseFromQuandrant(_deviceNumber, false, true);

            // If no quandrant is selected, and this is a normal throw, we'll just throw towards 1b
            if (throwType == eThrowType.OutAttempt && throwLocation == eThrowLocation.ke_None)
            {
                throwLocation = eThrowLocation.ke_FirstBase;
            }

            return throwLocation;
        }

        /// <summary>
        /// Same directions as the halo wedge in UpdateThrow: first right, second up, third left,
        /// home down.
        /// </summary>
        private InputUtils.eInputQuadrant GetQuadrantFromLocationType(eThrowLocation locationType)
        {
            switch (locationType)
            {
                case eThrowLocation.ke_FirstBase:
                    return InputUtils.eInputQuadrant.Right;
                case eThrowLocation.ke_SecondBase:
                    return InputUtils.eInputQuadrant.Up;
                case eThrowLocation.ke_ThirdBase:
                    return InputUtils.eInputQuadrant.Left;
                case eThrowLocation.ke_HomePlate:
                    return InputUtils.eInputQuadrant.Down;
                default:
                    return InputUtils.eInputQuadrant.None;
            }
        }

        /// <summary>
        /// Clearing the movement target each frame lets stick input alone steer the focused
        /// fielder.
        /// </summary>
        private void UpdateMovement()
        {
            Fielder.MovementManager.Target = null;

            // The stick is ignored until catching and throwing are complete and the game is in
            // fielding mode.
            if (ManagerSingleton<BallGameModel>.Instance.FieldingMode && Fielder.IsCatchingComplete && Fielder.IsThrowingComplete)
            {
                // Speed is stick magnitude times the sensitivity, capped at 1, times fielding
                // speed; a magnitude of 0.3 gives 0.6 of fielding speed.
                Fielder.MovingSpeed = Mathf.Clamp01(Mathf.Min(1f, InputUtils.GetInputDirection(_deviceNumber, true).magnitude * kVirtualJoystickSensibility)) * Fielder.GetFieldingSpeed();
                Fielder.MoveDirection = InputUtils.InputDirectionToWorldDirection(InputUtils.GetInputDirection(_deviceNumber, true), _fieldingCamera);
                // Values under 0.001 become a full stop with zero direction.
                if (Fielder.MovingSpeed < 0.001f)
                {
                    Fielder.MovingSpeed = 0.0f;
                    Fielder.MoveDirection = Vector3.zero;
                }
            }
            else
            {
                Fielder.MovingSpeed = 0.0f;
                Fielder.MoveDirection = Vector3.zero;
            }
        }

        private float CurrentPlayTime
        {
            get { return ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime; }
        }
    }
}
