using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using GameFramework;

namespace Game
{
	/// <summary>
	/// This class should handle all the user input for the fielders. 
	/// Given what controls are selected, it should be able to send the appropiate commands
	/// to the fielder.
	/// Since the there is no Network for the fielders in this game, this class is responsible
	/// for the all the fielder actions even in a network match.
	/// </summary>
	public abstract class BaseFielderController : System.IDisposable
	{
		protected Fielder Fielder { get; private set; }
		protected Baseball Baseball { get { return ManagerSingleton<BallGameModel>.Instance.Baseball; } }
		public bool FielderIsFocused { get; private set; }
		public bool ForceAIControll { get; private set; }
		public bool AssistedFielding { get; private set; }
		
		protected List<OutOpportunity> ListOutOpportunities;
		static readonly float kLimitDistanceFromFence = 1.5f;
		static readonly float kLimitDistanceFromFenceStopForward = 0.5f;
		
		public BaseFielderController(Fielder fielder)
		{
			Fielder = fielder;
			// The list must exist before Reset runs, because Reset clears it.
			ListOutOpportunities = new List<OutOpportunity>();
			// Reset also releases any base this fielder was still registered as defending.
			Reset();
		}
		
		public virtual void Dispose()
		{
			ListOutOpportunities.Clear();
			ListOutOpportunities = null;
		}
		public virtual void Execute(float deltaTime)
		{
			if(ManagerSingleton<BallGameModel>.Instance.State == eBallGameState.Play)
			{
				UpdateTag();
				UpdateBase();
			}
			//Update these bools based on the Fielder distance from the closest fence
			if(Fielder.DistanceFromFenceWithMiddleFeeler <= kLimitDistanceFromFenceStopForward)
			{
				Fielder.IsCollidingWithTheFence = true;
			}
			else
			{
				Fielder.IsCollidingWithTheFence = false;
			}
			// IsNearTheFence is set only when a feeler collides within 1.5 units. If feelers
			// collide farther out, it keeps its previous value.
			if(Fielder.IsAnyTwoFeelerColliding || Fielder.IsAnySideFeelerColliding)
			{
				if(Fielder.DistanceFromFenceWithTwoCollider <= kLimitDistanceFromFence)
				{
					// Root motion is switched off so the animation cannot carry the fielder into
					// the fence. Nothing in this method switches it back on.
					Fielder.Mecanim.applyRootMotion = false;
					Fielder.IsNearTheFence = true;
				}
			}
			else
			{
				Fielder.IsNearTheFence = false;
			}
		}
		
		/// <summary>
		/// Called from the controller
		/// </summary>
		private void UpdateTag()
		{
			// Tagging is only tried while fielding, holding the ball, and before the half inning
			// ends.
			if(ManagerSingleton<BallGameModel>.Instance.FieldingMode  && Fielder.HasBall && !ManagerSingleton<BallGameModel>.Instance.IsHalfInningOver())
			{	
				foreach(var runner in ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ActiveRunners)
				{
					// Runners that are reversing direction are skipped.
					if(runner.IsTaggable && !runner.IsChangingDirection)
					{
						TagInfo tagInfo = TagCalculator.ComputeTag(Fielder, runner, Fielder.IsMoving);
						// A positive-infinite time means the runner cannot be reached, so no tag
						// is tried.
						if(tagInfo != null && !float.IsPositiveInfinity(tagInfo.Time))
						{
							DebugTools.DrawCircle(Fielder.GetXZPosition().ToVector3XZ().WithY(1f), Fielder.FielderConstants.AbsorbTagRadius, 30, Color.red);
							DebugTools.DrawCircle(Fielder.GetXZPosition().ToVector3XZ().WithY(1f), Fielder.FielderConstants.TagRadius, 30, Color.blue);
							DebugTools.DrawCircle(Fielder.GetXZPosition().ToVector3XZ().WithY(1f), Fielder.FielderConstants.SlideTagRadius, 30, Color.green);
							DebugTools.DrawDebugMarkerAtPosition(tagInfo.TagPosition.ToVector3XZ().WithY(1f), Color.red);
							float playTime = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;
							// The tag starts only once its planned start time has arrived. Until
							// then it is recomputed every frame.
							if(tagInfo.StartTime <= playTime)
							{
								tagInfo.ForceFullAnimation(playTime);
								Fielder.TagRunner(tagInfo);
								// At most one runner is tagged per frame.
								break;
							}
						}
					}
				}
			}
		}
		
		
		/// <summary>
		/// Called from the update
		/// </summary>
		protected virtual void UpdateBase()
		{
			// Walks every real base, stopping before ke_Count.
			for(eBaseType baseType = eBaseType.ke_FirstBase; baseType < eBaseType.ke_Count; baseType++)
			{
				bool isTouchingBase = Fielder.GetIsTouchingBase(baseType);
				// Acts only when this fielder newly touches a base. Staying on the same base does
				// nothing.
				if(isTouchingBase && Fielder.CurrentTouchingBase != baseType)
				{
					// A base has at most one registered defender at a time.
					Fielder fielderBase = ManagerSingleton<BallGameModel>.Instance.Bases[(int)baseType].DefendingFielder;
					if(fielderBase == null)
					{
						//base is not being covered
						//register as a defender
						ManagerSingleton<BallGameModel>.Instance.Bases[(int)baseType].DefendingFielder = Fielder;
						Fielder.CurrentTouchingBase = baseType;
						ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.OnFielderTouchedCoveredBase(Fielder);
					}
					else if(fielderBase != null && fielderBase.DefensivePosition != Fielder.DefensivePosition && Fielder.HasBall)
					{
						//base is being covered, but by a different fielder and this one has the ball
						//remove the base from the other fielder
						fielderBase.CurrentTouchingBase = eBaseType.ke_None;
						//move the base to this fielder
						ManagerSingleton<BallGameModel>.Instance.Bases[(int)baseType].DefendingFielder = Fielder;
						Fielder.CurrentTouchingBase = baseType;
						ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.OnFielderTouchedCoveredBase(Fielder);
					}
				}
				else if(!isTouchingBase && Fielder.CurrentTouchingBase == baseType)
				{
					//removed from this base, so move the base to the base cache at this fielder
					//and unregister from base
					ManagerSingleton<BallGameModel>.Instance.Bases[(int)baseType].DefendingFielder = null;
					Fielder.CurrentTouchingBase = eBaseType.ke_None;
					Fielder.LastTouchingBase = baseType;
				}
				// The remembered last base is forgotten once any fielder defends that base again.
				if(Fielder.LastTouchingBase != eBaseType.ke_None && Fielder.LastTouchingBase == baseType)
				{
					if(ManagerSingleton<BallGameModel>.Instance.Bases[(int)baseType].DefendingFielder != null)
					{
						Fielder.LastTouchingBase = eBaseType.ke_None;
					}
				}
				// Once the fielder stands on its assigned base, the assignment is finished and
				// cleared.
				if(Fielder.AssignedBase != eBaseType.ke_None)
				{
					if(Fielder.CurrentTouchingBase == Fielder.AssignedBase)
					{
						Fielder.AssignedBase = eBaseType.ke_None;
					}
				}
			}
		}
		
		
		public virtual void OnBallCaught(Fielder fielder)
		{
		}
		
		public virtual void OnBallCatchEnded()
		{
			ReorientFielderToPlay();
			Fielder.SetIdle();
		}

		public virtual void OnCatchFailed()
		{
		}

		public virtual void Reset()
		{
			Fielder.IsNearTheFence = false;
			ListOutOpportunities.Clear();
			
			// Frees the base so Bases does not keep pointing at this fielder after a reset.
			eBaseType baseType = Fielder.CurrentTouchingBase;
			if(baseType != eBaseType.ke_None)
			{
				ManagerSingleton<BallGameModel>.Instance.Bases[(int)baseType].DefendingFielder = null;
				Fielder.CurrentTouchingBase = eBaseType.ke_None;
			}
			
			FielderIsFocused = false;
			ForceAIControll = false;
		}
		
		public void FocusedFielderChanged(Fielder bestCatcher)
		{
			// A null catcher, or disabled switching, leaves the focus unchanged.
			if(bestCatcher != null)
			{
				if(ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.AllowFielderSwitching)
				{
					if(Fielder.DefensivePosition == bestCatcher.DefensivePosition)
					{
						FielderIsFocused = true;
					}
					else
					{
						FielderIsFocused = false;
					}
				}
			}
		}
		
		public void ForceUnfocusFielder()
		{
			FielderIsFocused = false;
		}
		
		public void ForceAIToControll(RBIAgent agent, bool forceAI)
		{
			// Only the controller's own fielder is affected.
			if(agent != null && agent == Fielder)
			{
				ForceAIControll = forceAI;
			}
		}

		public void SetAssistedFielding(bool assistedFielding)
		{
			// The request is ignored unless the fielder is focused.
			if(Fielder.IsFocused)
			{
				AssistedFielding = assistedFielding;
			}
		}
		
		private void ReorientFielderToPlay()
		{
			Vector3 positionToLook = ManagerSingleton<BallGameModel>.Instance.GetFielderDefaultPosition(eDefensePosition.ke_Pitcher).position;
			Vector3 dirToLook = positionToLook - Fielder.GetPosition();
			dirToLook.Normalize();
			// Turns toward the pitcher's default spot over 0.25 seconds.
			Fielder.MechanicsHandler.GetMechanicMoveToPositionAndOrientation().ProccessOrientationAction(Fielder.transform.forward, dirToLook, 0.25f, false);
		}
		
		protected void CreateOutOpportunities()
		{
			ListOutOpportunities.Clear();
			var activeRunners = ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ActiveRunners;
			foreach(Runner runner in activeRunners)
			{ 
				// Only live runners are considered. Runners with an awarded base, no target,
				// heading to the dugout, or already out are skipped.
				if(runner.AwardedBaseType == eBaseType.ke_None && runner.TargetBase != null && runner.RunningMode != Runner.eRunningMode.Dugout && runner.OutReason == eOutType.None)
				{
					OutOpportunity outOpp = new OutOpportunity(runner,Fielder);
					outOpp.ComputeOutNow();
					ListOutOpportunities.Add(outOpp);
				}
			}
		}
		
		/// <summary>
		/// Expects a non-empty list already sorted by preference. Index 0 of an empty list throws.
		/// </summary>
		protected static OutOpportunity GetBestOutOpportunity(List<OutOpportunity> orderedOpportunities)
		{
			OutOpportunity outOpportunity;
			// Outcomes that are not close are preferred over close ones.
			List<OutOpportunity> orderedDifficultOuts = FilterDifficultOuts(orderedOpportunities);
			if(orderedDifficultOuts.Count > 0)
			{
				//Select the last difficult out opp to use, since we know the others will be in the stands
				outOpportunity = orderedDifficultOuts[0];
			}
			else
			{
				//If there is no difficult out, select the last available out
				outOpportunity = orderedOpportunities[0];
			}
			return outOpportunity;
		}
		
		protected static List<OutOpportunity> FilterDifficultOuts(List<OutOpportunity> outOpportunities)
		{
			// FindAll returns a new list. The input list is not changed.
			List<OutOpportunity> orderedDifficultOuts = outOpportunities.FindAll(o=>!o.OutcomeIsClose);
			return orderedDifficultOuts;
		}
		
		protected static void CheckWasFieldersChoice(List<OutOpportunity> outOpportunities, eBaseType baseType)
		{
			// A fielder's choice is marked when the throw goes to a base other than home while a
			// runner heading home could have been put out.
			if(baseType != eBaseType.ke_HomePlate)
			{
				foreach(OutOpportunity outOpportunity in outOpportunities)
				{
					if(outOpportunity.OutType != OutOpportunity.eOutType.None && outOpportunity.TargetBase.BaseType == eBaseType.ke_HomePlate)
					{
						ManagerSingleton<BallGameModel>.Instance.WasFieldersChoice = true;
						break;
					}
				}
			}
		}
		
		protected static bool GetFasterToCutoff(Fielder fielder, eThrowLocation throwLocationType, eThrowType throwType)
		{
			bool fasterToCutoff = false;
			       
			Base targetBase = ManagerSingleton<BallGameModel>.Instance.Bases[(int)throwLocationType.GetBase()];     
			Vector3 basePosition = targetBase.GetPosition();
					
			Fielder cutoff = ManagerSingleton<BallGameModel>.Instance.FielderCollection.Find(f => f.IsCutoff == true);
				
			float throwSpeed = fielder.ThrowSpeed;
			
			var context = ManagerSingleton<BallGameModel>.Instance.AttributeContext;
			// When the override is on, the attribute value wins. Otherwise the fixed value is
			// chosen by role, in this order: cutoff, outfielder, infielder.
			if(context.FielderThrowPowerOverride == true)
			{
				if(context.FielderThrowPowerUseAttribute)
				{
					throwSpeed = context.ConvertFromThrowPowerAttribute(context.FielderThrowPowerAttribute);
				}
				else if(fielder.IsCutoff)
				{
					throwSpeed = context.CutoffFielderThrowPowerValue;
				}
				else if(fielder.IsOutfielder())
				{
					throwSpeed = context.OutFielderThrowPowerValue;
				}
				else
				{
					throwSpeed = context.InfielderThrowPowerValue;
				}
			}
			
			// compute the distance to the base from the fielder
			float fielderToBaseDistance = basePosition.DistanceBetween_XZ(fielder.GetPosition());
			bool hasCutoffOrRelay = (cutoff != null);
			// A fast out attempt, or having no cutoff fielder, always means a direct throw.
			if(throwType == eThrowType.FastOutAttempt || !hasCutoffOrRelay)
			{
				return false;
			}
			// if the throw is to the cutoff, then compute the distance to the cutoff from the fielder			
			float fielderToCutoffDistance = cutoff.GetPosition().DistanceBetween_XZ(fielder.GetPosition());
			
			// if the throw is to the cutoff, then compute the distance from the cutoff to the base
			float cutoffToBaseDistance = cutoff.GetPosition().DistanceBetween_XZ(basePosition);
				
			float fielderToCutoffCatchTime	= 0.0f;
			float fielderToBaseCatchTime	= 0.0f;
			
			// compute the time it takes for the ball to get to the cutoff to the base directly from the fielder
			Vector3 shortDirectVelocity = BallisticTrajectory.GetLaunchVelocity(fielder.GetPosition(), basePosition, throwSpeed, Physics.gravity.y, fielder.FielderConstants.MaxThrowingAngle);

			BallConstants ballConstants = ManagerSingleton<BallGameModel>.Instance.Baseball.Constants;
			BaseballTrajectory directTrajectory = new BaseballTrajectory(fielder.GetPosition(), shortDirectVelocity, 0, Physics.gravity.y, ballConstants, false, false, ballConstants.GetMaxCatchHeight(eCatchZoneType.Normal));
			float directCatchTime = 0.0f;
			// If any leg cannot be solved, the method returns false and the direct throw is kept.
			if(directTrajectory.Solve(fielderToBaseDistance, out directCatchTime))
			{
				// get the velocity from the fielder to the cutoff
				Vector3 firstLegVelocity = BallisticTrajectory.GetLaunchVelocity(fielder.GetPosition(), cutoff.GetPosition(), throwSpeed, Physics.gravity.y, fielder.FielderConstants.MaxThrowingAngle);
				BaseballTrajectory firstLegTrajectory = new BaseballTrajectory(fielder.GetPosition(), firstLegVelocity, 0, Physics.gravity.y, ballConstants, false, false, ballConstants.GetMaxCatchHeight(eCatchZoneType.Normal));
				if(firstLegTrajectory.Solve(fielderToCutoffDistance, out fielderToCutoffCatchTime))
				{	
					// get the velocity from the cutoff to the base			
					Vector3 secondLegVelocity = BallisticTrajectory.GetLaunchVelocity(cutoff.GetPosition(), basePosition, throwSpeed, Physics.gravity.y, fielder.FielderConstants.MaxThrowingAngle);
					BaseballTrajectory secondLegTrajectory = new BaseballTrajectory(cutoff.GetPosition(), secondLegVelocity, 0, Physics.gravity.y, ballConstants, false, false, ballConstants.GetMaxCatchHeight(eCatchZoneType.Normal));
					if(secondLegTrajectory.Solve(cutoffToBaseDistance, out fielderToBaseCatchTime))
					{	
						// The relay wins only when both legs plus the added handling time beat the
						// direct throw. For example, 0.8 + 0.9 + 0.3 = 2.0 is less than 2.1, so
						// the relay is chosen.
						fasterToCutoff = ((fielderToBaseCatchTime + fielderToCutoffCatchTime + ManagerSingleton<BallGameModel>.Instance.FielderConstants.ThrowToCutoffTimeAddedValue) < directCatchTime);
					}
				}
			}
			
			return fasterToCutoff;
		}
	}
	
	/// <summary>
	/// This controller delegates the input to its underlined controllers (UserController, NetworkController, AiController)
	/// </summary>
	public class FielderController : Controller
	{
		private bool UserTimeDelayHaloUpdated;
		//Controller for the user
        private UserFielderController _userController;	
		//Controller for AI
        private AiFielderController _aiController;		
		//Controller for the network
        private NetworkFielderController _networkController;
		
        /// <summary>
        /// Backing field. The constructor writes it directly, so UpdateHalo is not called before
        /// setup is complete.
        /// </summary>
        private BaseFielderController __activeController;
        private BaseFielderController ActiveController {
            get{return __activeController;}
            set{
                // The halo is refreshed only when the controller actually changes.
                if(__activeController != value)
                {
                    __activeController = value;
                    UpdateHalo();
                }
            }
        }
        public bool FielderIsFocused {
            get{return ActiveController.FielderIsFocused;}
        }
        
        public bool ForceAIControll {
            get{return ActiveController.ForceAIControll;}
        }
        
		public bool AssistedFielding {
            get{return ActiveController.AssistedFielding;}
        }
		
		public bool UserIsAI {
			get{return _deviceId == GameFramework.Device.Ai;}
		}

		public bool AiMode
		{
			get { return ActiveController == _aiController; }
		}
        
        private bool IsNetworkObserver{get{return ManagerSingleton<BallGameModel>.Instance.IsNetworkObserver;}}
		
		//Device Type of the fielder
		GameFramework.Device _deviceId;
		
		private Fielder _fielder;
		public Fielder Fielder
		{
			get{return _fielder;}
			private set
			{
				_fielder = value;
			}
		}
		/// <summary>
		/// Creates an instance of fielder controller. 
		/// The class in charge of delegating the input to the appropiate 
		/// controllers for the fielder (Ai, Normal User Input, Network)
		/// </summary>
		/// <param name="fielder">The fielder associated with this controller</param>
		/// <param name="device">The device identification of the fielder (player1, player2, Ai)</param>
		public FielderController(Fielder fielder, GameFramework.Device device)
		{
			Fielder = fielder;
			_deviceId = device;
			
            // A network observer gets only the network controller and subscribes to no events.
            // Dispose mirrors this by unsubscribing only when the controller is not an observer.
            if(IsNetworkObserver)
            {
                CreateNetworkController();
                __activeController = _networkController;
            }
            else
            {
                // The AI controller always exists for non-observers, so OnSetAutomaticFielding can
                // switch to it.
                CreateAiController();
                if(device != GameFramework.Device.Ai)
                {
                    CreateUserController();
                    __activeController = _userController;
                }
                else
                {
                    __activeController = _aiController;
                }
                ManagerSingleton<BallGameModel>.Instance.OnFocusedFielderChanged += OnFocusedFielderChanged;
                ManagerSingleton<BallGameModel>.Instance.OnHalfInningOver += OnHalfInningOver;
                ManagerSingleton<BallGameModel>.Instance.OnForceAIControll += OnForceAIControll;
                ManagerSingleton<BallGameModel>.Instance.OnReleaseAIControll += OnReleaseAIControll;
                ManagerSingleton<BallGameModel>.Instance.OnSetAssistedFielding += OnSetAssistedFielding;
				ManagerSingleton<BallGameModel>.Instance.OnSetAutomaticFielding += OnSetAutomaticFielding;
				ManagerSingleton<CameraManager>.Instance.OnCameraModeChanged += OnCameraModeChanged;
            }
		}

		public static eFielderControlType GetControlType()
		{
			User defense = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserDefense();
			
			// Manual fielding combined with natural mobile controls is treated as assisted fielding.
			if(defense.Options.FieldingControlType == eFielderControlType.Manual &&
				defense.Options.MobileControlType == eMobileControlType.Natural)
			{
				return eFielderControlType.Assisted;
			}
			
			return defense.Options.FieldingControlType;
		}

		public override void Dispose()
		{
			if(IsNetworkObserver == false)
			{
				// Singletons may already be gone at teardown, so each one is checked before
				// unsubscribing.
				if(ManagerSingleton<CameraManager>.IsValid())
				{
					ManagerSingleton<CameraManager>.Instance.OnCameraModeChanged -= OnCameraModeChanged;
				}
				if(ManagerSingleton<BallGameModel>.IsValid())
				{
					ManagerSingleton<BallGameModel>.Instance.OnFocusedFielderChanged -= OnFocusedFielderChanged;
					ManagerSingleton<BallGameModel>.Instance.OnHalfInningOver -= OnHalfInningOver;
					ManagerSingleton<BallGameModel>.Instance.OnForceAIControll -= OnForceAIControll;
					ManagerSingleton<BallGameModel>.Instance.OnReleaseAIControll -= OnReleaseAIControll;
					ManagerSingleton<BallGameModel>.Instance.OnSetAssistedFielding -= OnSetAssistedFielding;
					ManagerSingleton<BallGameModel>.Instance.OnSetAutomaticFielding -= OnSetAutomaticFielding;
				}
			}
			Fielder = null;
			if(_userController != null)
			{
				_userController.Dispose();
				_userController  = null;
			}
			if(_aiController != null)
			{
				_aiController.Dispose();
				_aiController = null;
			}
			if(_networkController != null)
			{
				_networkController.Dispose();
				_networkController = null;
			}
			base.Dispose();
		}

		private void CreateUserController()
		{
            _userController = new UserFielderController(Fielder, ManagerSingleton<CameraManager>.Instance.GetCamera(CameraManager.CameraInstance.Main), (int)_deviceId);
		}

		public bool CheckForLeadForcedOutBeforeRundown()
		{
			if(UserIsAI)
			{
				return _aiController.CheckForLeadForcedOutBeforeRundown();
			}
			return false;
		}

		private void CreateAiController()
		{
			_aiController = new AiFielderController(Fielder);
		}
		
        private void CreateNetworkController(){
            _networkController = new NetworkFielderController(Fielder);
		}
		
		/// <summary>
		/// Updates the state of the controller every frame. 
		/// This case calls the update of the underlined controller
		/// (UserController, NetworkController, AiController)
		/// </summary>
		/// <param name='deltaTime'>
		/// Difference of time between the previous frame and the current one.
		/// </param>
		public void Update(float deltaTime)
		{   
            if (_userController != null)
            {			
				// The flag makes the halo update fire once per reset, when the reaction delay runs
				// out.
				if(_fielder.FielderReactionDelay <= 0.0f && this.Fielder.IsFocused && !UserTimeDelayHaloUpdated)
					OnUserControlDelayEnded();
				_userController.UpdateFastThrow();

            }
			
			ActiveController.Execute(deltaTime);
		}
		
		/// <summary>
		/// Catch the ball at the specified time point.
		/// </summary>
		/// <param name='trajectory'>
		/// This trajectory contains information such as velocity, initial position,
		/// acceleration due to gravity, and time at which the ball is going to be catch.
		/// </param>
		public void RequestCatchAtTime(BaseballTrajectory trajectory, CatchInfo catchInfo)
		{
			if(ManagerSingleton<BallGameModel>.Instance
                .IsNetworkObserver)
				return;
		}
		
		/// <summary>
		/// Resets the controller to its initial state.
		/// </summary>
		public void ResetControlScheme()
		{
            if (_userController != null)
                _userController.SetControlScheme();
		}

		/// <summary>
		/// Resets the fielder controller.
		/// </summary>
		public override void Reset()
		{
            if (IsNetworkObserver)
				return;
			// Lets the delay-ended halo update fire again after this reset.
			UserTimeDelayHaloUpdated = false;
			ActiveController.Reset();
		}
		
		void OnHalfInningOver()
		{	
            if (IsNetworkObserver)
				return;
		}
		void OnForceAIControll(RBIAgent agent)
		{
			if(agent == Fielder)
			{
				ActiveController.ForceAIToControll(agent, true);
			}
		}
		
		void OnReleaseAIControll(RBIAgent agent)
		{
			if(agent == Fielder)
			{
				ActiveController.ForceAIToControll(agent, false);
			}
			
		}

		void OnSetAssistedFielding(bool assistedFielding)
		{
			ActiveController.SetAssistedFielding(assistedFielding);
			UpdateHalo();
		}
        void OnSetAutomaticFielding(bool automaticFielding)
        {
            if(automaticFielding)
            {
                // Assigning through the property refreshes the halo.
                ActiveController = _aiController;
            }
            else
            {
                ActiveController = _userController;
            }
        }
		void OnCameraModeChanged(CameraMode mode)
		{
			UpdateHalo();
		}
		
		public void ForceUnfocusFielder()
		{
			ActiveController.ForceUnfocusFielder();
			UpdateHalo();
		}
		
		void OnFocusedFielderChanged(Fielder bestCatcher)
		{
			ActiveController.FocusedFielderChanged(bestCatcher);
			UpdateHalo();
		}

		protected void OnUserControlDelayEnded()
		{
			UserTimeDelayHaloUpdated = true;
			UpdateHalo();
		}

		protected void UpdateHalo()
		{
			bool userHalo = this.Fielder.IsFocused && UserIsAI == false && ManagerSingleton<CameraManager>.Instance.CurrentMode == CameraMode.Fielding;
			bool aiHalo = AiMode;
			// Outside AI mode, the AI halo shows only while the reaction delay is still running.
			if(AiMode == false)
			{
				aiHalo = _fielder.FielderReactionDelay > 0.0f;
			}
			// Assisted fielding also turns on the second halo.
			_fielder.EnableHalo(userHalo, aiHalo || ActiveController.AssistedFielding);
		}
	}

    public class NetworkFielderController : BaseFielderController
    {
        public NetworkFielderController(Fielder fielder) : base(fielder)
        {
        }

        public override void Execute(float deltaTime)
        {
        }
    }
}
