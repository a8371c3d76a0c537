/*
 * An umpire character driven by its UmpireStateMachine. Awake hooks the child Animator into the
 * Mecanim component and caches the state machine. Init stores the umpire's position, sets the
 * fair-call animation side for baseline umpires, registers with the multiplayer state sync and
 * resets. Each Execute on the owning instance runs the state machine, looks at the ball while it
 * is live, and picks a nearby fielder to avoid; remote observers only run the base update.
 * NextCall and FielderToAvoid are the values the states read and clear.
 */
using GameFramework;
using UnityEngine;
using PlayerSettings = GameFramework.PlayerSettings;

namespace Game
{
    public class Umpire : Character
    {
       	public enum eUmpireState
		{
			Idle,
            MakeCall,
            Avoid
		}

        private UmpireStateMachine _stateMachine = null;
        /// <summary>
        /// Animator float parameter, set to 1 for first-base-line umpires and 0 for third-base-line
        /// ones.
        /// </summary>
        private static readonly int _kFairCallSideAnimHash = Mecanim.StringToHash("umpire_fair_right");

        public eUmpirePosition UmpirePosition { get; private set; }

        public eUmpireCall NextCall { get; private set; }

        public eUmpireState State { get; set; }

        public Fielder FielderToAvoid { get; private set; }

        /// <summary>
        /// Position of the umpire when no one is going through
        /// </summary>
        public Vector2 DefaultPosition { get; set; }

        /// <summary>
        /// Orientation of the umpire when no one is going through
        /// </summary>
        public Vector2 DefaultDirection { get; set; }

        protected override void Awake()
        {
            base.Awake();

            Animator animator = GetComponentInChildren<Animator>();						
			Mecanim = GetComponent<Mecanim>();
			Mecanim.Animator = animator;

            _stateMachine = GetComponent<UmpireStateMachine>();
        }

        public void Init(IExecute executer, eUmpirePosition umpirePosition)
        {
            base.Init(executer);
			
            UmpirePosition = umpirePosition;

            // An umpire on neither baseline leaves the fair-call parameter unchanged.
            if (UmpirePosition.OnFirstBaseLine())
            {
                SetFairCallSide(true);
            }
            else if (UmpirePosition.OnThirdBaseLine())
            {
                SetFairCallSide(false);
            }

            ManagerSingleton<MultiplayerManager>.Instance.StateSyncNetworkView.AddStateSyncedObject(this);
            
            // Reset runs after registration and returns at once for a network observer, so on an
            // observer nothing is cleared here.
            Reset();
        }

        public override void Dispose()
        {
            _stateMachine.StopStateMachine();

            base.Dispose();
        }

        public override void Execute(float deltaTime)
        {
            base.Execute(deltaTime);

            if (IsNetworkObserver)
            {
                // This umpire is being observed remotely, nothing to do
                return;
            }

            _stateMachine.Execute(deltaTime);

            if (ManagerSingleton<BallGameModel>.Instance.IsBallDead == false)
			{
                IsLookingAtBall = true;
			}
			else
			{	
				IsLookingAtBall = false;
			}
            
            UpdateAvoid();
        }

        public void Reset()
        {
            if (IsNetworkObserver)
            {
                // This umpire is being observed remotely
                return;
            }

            ClearCall();
            ClearFielderToAvoid();

            _stateMachine.Reset();

            UpdateVisibility(CameraMode.Bat);
        }

        public void MakeCall(eUmpireCall call)
        {
            NextCall = call;
        }

        public void ClearCall()
        {
            NextCall = eUmpireCall.None;
        }

        private void SetFairCallSide(bool rightSide)
        {
            Mecanim.SetFloat(_kFairCallSideAnimHash, rightSide ? 1 : 0);
        }

        /// <summary>
        /// Runs only in the fielding camera mode and only while no fielder is assigned, so a chosen
        /// fielder stays until ClearFielderToAvoid is called, for example by Reset or the idle
        /// state.
        /// </summary>
        private void UpdateAvoid()
        {
            if (ManagerSingleton<CameraManager>.Instance.CurrentMode != CameraMode.Fielding)
            {
                // Field camera is the one being affected.
                return;
            }

            UmpireConstants umpireConstants = ManagerSingleton<BallGameModel>.Instance.UmpireDispatcher.UmpireConstants;

            if (FielderToAvoid == null)
            {
                Fielder closestFielder = null;
                float minSquaredDistance = Mathf.Infinity;

                for (int i = 0; i < ManagerSingleton<BallGameModel>.Instance.FielderCollection.Count; i++)
                {
                    Fielder fielder = ManagerSingleton<BallGameModel>.Instance.FielderCollection[i];

                    float squaredDistance = (fielder.GetXZPosition() - GetXZPosition()).sqrMagnitude;

                    // Squared distances avoid a square root. With AvoidStartDistance 3 the limit
                    // is 9, so fielders at squared distances 4 and 8 both qualify and the one at 4
                    // is kept. If no fielder is that close, FielderToAvoid stays null.
                    if (squaredDistance <= umpireConstants.AvoidStartDistance * umpireConstants.AvoidStartDistance)
                    {
                        if (squaredDistance < minSquaredDistance)
                        {
                            closestFielder = fielder;
                            minSquaredDistance = squaredDistance;
                        }
                    }
                }

                FielderToAvoid = closestFielder;
            }
        }

        protected override float GetMoveSpeed()
        {
            // Always go at the same speed
            return 0.0f;
        }

        public void ClearFielderToAvoid()
        {
            FielderToAvoid = null;
        }

        protected override void OnCameraModeChanged(CameraMode cameraMode)
        {
            base.OnCameraModeChanged(cameraMode);
            UpdateVisibility(cameraMode);
        }

        private void UpdateVisibility(CameraMode cameraMode)
        {
            // Only the home-plate umpire changes visibility: its renderers are off in the Bat
            // camera mode and on in every other mode.
            if (UmpirePosition == eUmpirePosition.HomePlate)
            {
                //Only compensate for the home plate umpire as this is the only one visible in the outfield camera
                Utilities.EnableRender(transform, cameraMode != CameraMode.Bat);
            }
        }

        /// <summary>
        /// When the umpire is created over the network, it is handed to the PlayerFactory if one
        /// exists.
        /// </summary>
        private void OnNetworkInstantiate(NetworkMessageInfo info)
        {
            if (ManagerSingleton<PlayerFactory>.Instance != null)
            {
                ManagerSingleton<PlayerFactory>.Instance.OnNetworkInstanceCreated(this);
            }
        }

        public override eStateSyncedObjectType StateSyncedObjectType
        {
            get { return eStateSyncedObjectType.Umpire; }
        }

        public override int StateSyncedObjectNumber
        {
            // The position enum value identifies this umpire among synced umpires, so each
            // position should have at most one umpire.
            get { return (int)UmpirePosition; }
        }

        public override int StateSyncSkipPerUpdate
        {
            get { return 0; }
        }
    }
}
