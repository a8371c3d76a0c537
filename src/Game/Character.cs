/*
 * Provides the shared base for networked game characters: movement and turning helpers, animator
 * parameters, camera-dependent scaling and state sync. Init hooks Execute and pause handling to
 * the supplied IExecute and subscribes to game-model and camera events, and Dispose removes the
 * same subscriptions, so each Init must be paired with a Dispose. Running speed, turning and
 * look-at all reach the animator through Mecanim, and the run-speed parameter is divided by the
 * camera-mode scale factor. Animation plays are repeated on other peers through
 * SendServerToClientRPC, which sends only in multiplayer when this side is not an observer.
 * IsLookingAtBall travels as a single serialized bool for state sync.
 */
using System;
using System.IO;

using UnityEngine;
using Random    = UnityEngine.Random;




namespace Game {
    public abstract class Character : Sellaria_GameObject, IDisposable, IStateSyncedObject {

        /// <summary>
        /// Walk is an alias of Stand, so both are 0, Jog is 1, Run is 2 and Count is 3; None (-1)
        /// sits outside that range.
        /// </summary>
        public enum eCatchRunSpeed {
            None = -1,
            Stand = 0,
            Walk = Stand,
            Jog,
            Run,
            Count
        }

        public enum eReturnToDugoutReason {
            None = -1,

            Out,
            RunScored
        }


	    [SerializeField] private bool           _disableRandomAnimParam = false;
	    [SerializeField] private PlayerCommon   _playerCommonPrefab     = null;

        protected const short _kMaxCharacterPosition                    = 256;

        private       bool                      _isCollidingWithTheFence;
        private       bool                      _isNearTheFence;
        private       Mecanim                   _mecanim;
        private       int                       _currentAnimHash;
        private       int                       _currentStateHash;
		private       float                     _unscaledRunningSpeedFactor;
        private       float                     _currentScaleFactor;
        protected     PlayerCommon              _playerCommon;
        protected     IExecute                  _executer;

        /// <summary>
        /// Lower clamp for the normalized running factor, so any real movement still plays the run
        /// animation at 19% or more of its full rate.
        /// </summary>
        private const float                     kMinimumSpeedFactor             = 0.19f;
 


		/// <summary>
		/// Read by StateSyncRequired and changed by SetClientVisibility; characters start visible.
		/// </summary>
		protected bool _isVisible = true;



		public AnimationConstants AnimationConstants { get { return ManagerSingleton<BallGameModel>.Instance.AnimationConstants; } }
		public        bool        IsCollidingWithTheFence {
			get { return _isCollidingWithTheFence; }
			set { _isCollidingWithTheFence = value; }
		}
		public        bool        IsNearTheFence {
			get { return _isNearTheFence; }
			set { _isNearTheFence = value; }
		}
		/// <summary>
		/// Looked up lazily from this GameObject on first read. The setter compares against the
		/// getter, so it can trigger that lookup before assigning.
		/// </summary>
		public        Mecanim Mecanim {
			get {
				if ( null == _mecanim ) {
					_mecanim =   gameObject.GetComponent<Mecanim>();
				}
				return _mecanim;
			}
			protected set {
				if ( value != Mecanim ) {
					_mecanim =   value;
				}
			}		
		}
        protected bool IsMultiplayer { get { return ManagerSingleton<GlobalData>.Instance.GameSetup.IsMultiplayer; } }
        public   virtual bool IsNetworkObserver { get { return ManagerSingleton<BallGameModel>.Instance.IsNetworkObserver; } }

        public AnimationEventDispatcher AnimationEventDispatcher { get; protected set; }
        protected abstract float GetMoveSpeed();


        protected override void Awake() {
            base.Awake();

            // The PlayerCommon instance made here supplies the look-at weights used by LookAtBall.
            _playerCommon = Utilities.CreateAndAttachToObject<PlayerCommon>( _playerCommonPrefab, this.transform );
        }

        protected override void OnDestroy() 
        {
            // PlayerFactory is notified only while it still exists.
            if ( ManagerSingleton<PlayerFactory>.IsValid() ) {
                ManagerSingleton<PlayerFactory>.Instance.OnInstanceDestroyed( this );
            }

            base.OnDestroy();
        }


		public virtual void Init( IExecute executer ) {
            _executer           = executer;
            _executer.OnLogic   += Execute;
            _executer.OnPauseChanged += OnPauseChanged;

            // Observers skip these game-model events, and Dispose checks the same flag so that it
            // removes exactly what was added.
            if ( !IsNetworkObserver ) {
				ManagerSingleton<BallGameModel>.Instance.OnPlayReset            += OnPlayReset;
				ManagerSingleton<BallGameModel>.Instance.OnRestoreInProgressGame+= OnRestoreInProgressGame;
				ManagerSingleton<BallGameModel>.Instance.OnAnimationReset       += OnAnimationReset;
            }

            InitialScale        = GetTransform().localScale;
            // A NaN component in the starting scale would spread into every later camera rescale,
            // so unit scale is used instead.
            if ( Single.IsNaN( InitialScale.x ) ||
                 Single.IsNaN( InitialScale.y ) ||
                 Single.IsNaN( InitialScale.z ) ) {
                InitialScale    = new Vector3( 1, 1, 1 );
            }
            // Applies the current camera mode at once, which also sets _currentScaleFactor, before
            // the character listens for later mode changes.
            OnCameraModeChanged( ManagerSingleton<CameraManager>.Instance.CurrentMode );
			ManagerSingleton<CameraManager>.Instance.OnCameraModeChanged    += OnCameraModeChanged;
        }

		void OnPauseChanged( bool paused, bool comeFromPauseMenu ) {
			UpdateAnimatorSpeed();
		}

		void UpdateAnimatorSpeed() {
			if ( Mecanim != null ) {
				// Freezes the animator at speed 0 while the simulation is paused and restores
				// normal speed otherwise.
				Mecanim.speed = ManagerSingleton<SimulationManager>.Instance.IsPaused ? 0 : 1;
			}
		}

		public virtual void Execute( float deltaTime ) {
            if ( IsLookingAtBall ) {
                LookAtBall();
            }
        }

        [RPC]
        void SetClientVisibility( bool visible ) {
            // StateSyncRequired reads this flag, so hiding a character can stop its state sync.
            _isVisible = visible;

            Utilities.EnableRender( GetTransform(), visible );
        }
		
		
        public virtual void Dispose() {
            _executer.OnLogic   -= Execute;
            _executer.OnPauseChanged -= OnPauseChanged;

            if ( !IsNetworkObserver ) {
				ManagerSingleton<BallGameModel>.Instance.OnPlayReset            -= OnPlayReset;
				ManagerSingleton<BallGameModel>.Instance.OnRestoreInProgressGame-= OnRestoreInProgressGame;
				ManagerSingleton<BallGameModel>.Instance.OnAnimationReset       -= OnAnimationReset;
			}
			ManagerSingleton<CameraManager>.Instance.OnCameraModeChanged-= OnCameraModeChanged;		

            // Also removes this object from state sync, but only while a MultiplayerManager
            // exists.
            if ( ManagerSingleton<MultiplayerManager>.IsValid() ) {
                ManagerSingleton<MultiplayerManager>.Instance.StateSyncNetworkView.RemoveStateSyncedObject( this );
            }
        }

        protected virtual void OnAnimationReset() {
            if ( !_disableRandomAnimParam ) {
                Mecanim.SetInt( CommonAnimHelper.RandomHash, 0 );
            }
        }
		
		/// <summary>
		/// Limits the step to maxDistance using the full 3D distance, height included. For example,
		/// a target 5 units away with maxDistance 2 yields a 2-unit vector toward it.
		/// </summary>
		public Vector3 GetMoveDisplacement( Vector3 target, float maxDistance ) {
			Vector3 delta = target - GetPosition();
			if ( delta.sqrMagnitude < maxDistance * maxDistance ) {
				return delta;
			} else {
				return delta.normalized * maxDistance;
			}			
		}
		
		public virtual void MoveToward( Vector3 target, float maxDistance ) {
			Vector3 delta = GetMoveDisplacement( target, maxDistance );
			SetPosition_XZ( delta + GetPosition() );
		}
		
	    /// <summary>
	    /// Turns about the up axis by at most speed * deltaTime degrees and returns true once the
	    /// turn reaches the target direction. The cross product's y sign picks left or right. For
	    /// example, a 30° gap at speed 90 with deltaTime 0.1 turns 9° and returns false.
	    /// </summary>
	    public bool RotateToward( Vector3 position, float speed, float deltaTime ) {
	        Vector3 targetVector = position - GetPosition();

	        float directionFactor   = -Mathf.Sign( Vector3.Cross( targetVector, GetTransform_Forward() ).y );
	        float targetAngle       = Vector3.Angle( GetTransform_Forward(), targetVector );
	        float maxAngle          = speed * deltaTime;

			if ( maxAngle > targetAngle ) {
				transform.Rotate( Vector3.up, directionFactor * targetAngle );
				return true;

			} else {
				transform.Rotate( Vector3.up, directionFactor * maxAngle );
	            return false;
	        }
	    }

		public void PlayAnim( DefAnimHelper.AnimType defType ) {
			AnimData anim = DefAnimHelper.GetAnimData( defType );
			PlayAnim( anim );
		}
		public void PlayAnim( OffAnimHelper.AnimType offType ) {
			AnimData anim = OffAnimHelper.GetAnimData( offType );
			PlayAnim( anim );
		}
        public void PlayAnim( UmpAnimHelper.AnimType umpType ) {
            AnimData anim = UmpAnimHelper.GetAnimData( umpType );
            PlayAnim( anim );
        }

        public void PlayAnim( AnimData animData ) {
            if ( animData != null ) {
                if ( animData.IsTransition ) {
                    Mecanim.SetTrigger( animData.Hash );
                    // The trigger is repeated on other peers with the unscaled blend time from
                    // animData.
                    SendServerToClientRPC( "RPC_PlayAnim", RPCMode.Others, animData.Hash, animData.BlendTime );
                } else {
                    // Crossfade blend times are taken relative to 0.1 and scaled by a factor from
                    // the current state's length. For example, BlendTime 0.2 with speedFactor 0.5
                    // gives 0.2 / 0.1 * 0.5 = 1.0.
                    float speedFactor = Utilities.ToClampedPercent( 0.1f, Mecanim.GetCurrentAnimatorStateInfo( 0 ).length );
                    float blendTime   = (animData.BlendTime / 0.1f) * speedFactor;
                    Mecanim.Crossfade( animData.Hash, blendTime, 0.0f );
                    SendServerToClientRPC( "RPC_PlayAnimCrossfade", RPCMode.Others, animData.Hash, blendTime );
                }
            }
        }
        
        [RPC]
        void RPC_PlayAnim( Int32 hash, Single blendTime ) {
            AnimData anim = new AnimData( hash, true /*transition*/, blendTime );
            PlayAnim( anim );
        }
        [RPC]
        void RPC_PlayAnimCrossfade( Int32 hash, Single blendTime ) {
            // blendTime here was already scaled on the sender, so it is applied as received.
            Mecanim.Crossfade( hash, blendTime, 0.0f );
        }

        public bool IsAnimPlaying( OffAnimHelper.AnimType animType ) {
            AnimData anim = OffAnimHelper.GetAnimData( animType );
            return IsAnimPlaying( anim );
        }
        public bool IsAnimPlaying( DefAnimHelper.AnimType animType ) {
            AnimData anim = DefAnimHelper.GetAnimData( animType );
            return IsAnimPlaying( anim );
        }
        
        public bool IsAnimPlaying( AnimData animData ) {
            return IsAnimStatePlaying( animData.Hash );
        }
        
        /// <summary>
        /// Also true while the animator is blending into the state, because the next state is
        /// checked as well as the current one.
        /// </summary>
        public bool IsAnimStatePlaying( Int32 nameHash ) {
            // Layer index is always 0
            return Mecanim.Animator.GetCurrentAnimatorStateInfo( 0 ).nameHash == nameHash ||
                   Mecanim.Animator.GetNextAnimatorStateInfo( 0 ).nameHash == nameHash;
        }

        /// <summary>
        /// Checks animator state with tagHash.
        /// No-Transition
        /// </summary>
        public bool IsAnimPlaying( Int32 tagHash ) {
            // Layer index is always 0
            return Mecanim.Animator.GetCurrentAnimatorStateInfo( 0 ).tagHash == tagHash ||
                   Mecanim.Animator.GetNextAnimatorStateInfo( 0 ).tagHash == tagHash;
        }

        /// <summary>
        /// Clears the current animation.
        /// </summary>
        public void ClearCurrentAnim() {
            if ( _currentAnimHash != 0 ) {
                // Clear the current animation on the observer as well
                ClearCurrentAnimInternal();
                // Other peers receive the same clear through the RPC of the same name.
                SendServerToClientRPC( "ClearCurrentAnimInternal", RPCMode.Others );
            }
        }
        [RPC]
        void ClearCurrentAnimInternal() {
            if ( _currentAnimHash != 0 ) {
                _currentAnimHash = 0;
            }
        }
        
        // Returns number of random animations
        protected virtual int GetRandomAnimCount( string searchStr ) {
            return 0;
        }

        /// <summary>
        /// The index stays 0 unless there are at least two variants and random variants are
        /// enabled. Random.Range excludes the upper bound, so a count of 3 yields 0, 1 or 2. The
        /// base count is 0, so the base class always writes 0.
        /// </summary>
        public void SetRandomAnimParam( string searchStr ) {
            int randomAnimIndex = 0;

            int randomAnimCount = GetRandomAnimCount( searchStr );
            if ( randomAnimCount > 1 && !_disableRandomAnimParam ) {
                randomAnimIndex = Random.Range( 0, randomAnimCount );
            }
            
            Mecanim.SetInt( CommonAnimHelper.RandomHash, randomAnimIndex );
        }    
		
		public void SetVeer( float speed, Vector3 MoveDirection ) {
			// Lean is set only when the character is moving and not already facing the move
			// direction. The angle in degrees times the ±1 turn direction is clamped to [-1, 1],
			// so any turn of 1° or more saturates the lean.
			if ( speed > 0.001f ) {
				float angle = Vector3.Angle( GetTransform_Forward(), MoveDirection );		
				if ( angle > 0.0f ) {
					float dir = GetTurnDirection( GetTransform_Forward(), MoveDirection );
					Mecanim.SetFloat( CommonAnimHelper.LeanHash, Mathf.Clamp( angle * dir, -1.0f, 1.0f ) );
				}
			}
		}
        
        /// <summary>
        /// Compares the two headings from atan2 in degrees and keeps only the sign of their
        /// difference: 1, -1, or 0 when the headings are equal.
        /// </summary>
        float GetTurnDirection( Vector3 forward, Vector3 moveDirection ) {
            float targetAngle   = Mathf.Atan2( forward.x, forward.z )       * Mathf.Rad2Deg;
            float goalAngle     = Mathf.Atan2( moveDirection.x, moveDirection.z )       * Mathf.Rad2Deg;

            float delta = goalAngle - targetAngle;
            if ( delta != 0.0f ) {
                delta /= Mathf.Abs( delta );
            }
   
            return delta;
            
        }
		
		/// <summary>
		/// Normalizes against the maximum running speed and clamps to [kMinimumSpeedFactor, 1];
		/// speeds of 0.001 or less give 0. For example, 4.0 / 8.57 ≈ 0.47 is kept, and 1.0 / 8.57 ≈
		/// 0.12 is raised to 0.19.
		/// </summary>
		public void SetRunningAnimationSpeed( float runningSpeed ) {
			float	speedFactor = 0.0f;
			if ( runningSpeed > 0.001f ) {
				speedFactor = runningSpeed / GetMaxUnscaledRunningSpeed();
			    speedFactor = Mathf.Min( 1.0f, Mathf.Max( kMinimumSpeedFactor, speedFactor ) );
			}
			
			_unscaledRunningSpeedFactor = speedFactor;
            
            SetRunningAnimParams();
		}   
        
        public void SetRunningAnimationSpeedDirect( float runningSpeed ) {
            SetRunningAnimParams( runningSpeed );
        }
		
		/// <summary>
		/// Denominator for normalizing running speeds; subclasses can override the default of 8.57.
		/// </summary>
		protected virtual float GetMaxUnscaledRunningSpeed() {
			return 8.57f;
		}
		
        //      Warning  !!!!!!
        // We should call SetRunningAnimParam only for character, when we call with subclass is harmful.
        // Subclass alreay calls SetRunningAnimParam from its private API
		protected virtual void SetRunningAnimParams() {
			// Dividing by the camera scale factor keeps the stride rate matched to the scaled
			// body. For example, factor 0.5 at scale 0.8 gives 0.625. _currentScaleFactor is set
			// by OnCameraModeChanged, which Init calls.
			Mecanim.SetFloat( CommonAnimHelper.RunSpeedHash, _unscaledRunningSpeedFactor / _currentScaleFactor, true );
			Mecanim.SetInt  ( CommonAnimHelper.iRunningSpeedHash, (int)MoveSpeedToAnimRunSpeed() );
		}

         public virtual int GetiRunningSpeed() {
            return Mecanim.GetInt( CommonAnimHelper.iRunningSpeedHash );
        }

        /// <summary>
        /// Here moveSpeed is already a normalized factor: it is written as-is and scaled back up by
        /// the maximum speed only to choose the speed category. For example, 0.5 * 8.57 ≈ 4.29 is
        /// compared with the walk and jog limits.
        /// </summary>
        protected virtual void SetRunningAnimParams( float moveSpeed ) {
			Mecanim.SetFloat( CommonAnimHelper.RunSpeedHash, moveSpeed, true );
			Mecanim.SetInt  ( CommonAnimHelper.iRunningSpeedHash, (int)MoveSpeedToAnimRunSpeed( moveSpeed * GetMaxUnscaledRunningSpeed() ) );
        }
            
        /// <summary>
        /// Compares against the AnimationConstants limits. Speeds up to the walk limit return
        /// Stand, which has the same value as Walk, and speeds above the jog limit return Run.
        /// </summary>
        public eCatchRunSpeed MoveSpeedToAnimRunSpeed( float moveSpeed ) {
            if ( moveSpeed == 0.0f ) {
                return eCatchRunSpeed.Stand;
            } else if ( moveSpeed <= AnimationConstants.RunSpeedWalkMax ) {
                return eCatchRunSpeed.Stand;
            } else if ( moveSpeed <= AnimationConstants.RunSpeedJogMax ) {
                return eCatchRunSpeed.Jog;
            } else {
                return eCatchRunSpeed.Run;
            }
        }
        
        public eCatchRunSpeed MoveSpeedToAnimRunSpeed() {
            float moveSpeed    = GetMoveSpeed();
            
            return MoveSpeedToAnimRunSpeed( moveSpeed );
        }		
		
		
        public void LookAtBall() {
            Baseball    ball    = ManagerSingleton<BallGameModel>.Instance.Baseball;
            // The look-at is skipped when there is no ball, when this character holds it, or when
            // the ball is dead. It is also skipped when the ball is below ground level, allowing a
            // small tolerance.
            if ( null != ball && ball.Owner != (Character)this && !ManagerSingleton<BallGameModel>.Instance.IsBallDead ) {
                if ( ball.GetPosition().y >= -0.001f ) {
                    Mecanim.SetLookAtPosition( ball.GetPosition() );
                    Mecanim.SetLookAtWeight( _playerCommon.LookAtGlobalWeight, _playerCommon.LookAtBodyWeight, _playerCommon.LookAtHeadWeight, 0.0f, _playerCommon.LookAtRestraint );
                }
            }
        }

		protected virtual void OnPlayReset( bool newHalfInning, bool newBatter ) {}
        /// <summary>
        /// By default, restoring a game reuses the play-reset path with neither a new half-inning
        /// nor a new batter.
        /// </summary>
        protected virtual void OnRestoreInProgressGame() {
            OnPlayReset( false, false );
        }

        protected virtual void SubscribeAnimationEvents() {
			// Adds the dispatcher to the animator's object if it is not already there, so repeated
			// calls reuse one component.
			AnimationEventDispatcher    = Mecanim.Animator.gameObject.GetComponent<AnimationEventDispatcher>();
			if ( null == AnimationEventDispatcher ) {
				AnimationEventDispatcher= Mecanim.Animator.gameObject.AddComponent<AnimationEventDispatcher>();
			}
        }

        protected virtual void UnsubscribeAnimationEvents() { }

        public Vector3 InitialScale { get; protected set; }
        /// <summary>
        /// Scales the character for the camera mode, and modes other than Fielding and Bat use 1.
        /// The run-speed parameter is pushed again because it divides by the same factor. For
        /// example, a factor of 0.5 halves localScale relative to InitialScale and doubles the
        /// run-speed parameter.
        /// </summary>
        protected virtual void OnCameraModeChanged( CameraMode mode ) {
            float   coeffFactor;

            switch ( mode ) {
                case CameraMode.Fielding:
                    coeffFactor = ManagerSingleton<CameraManager>.Instance.CameraConstants.FieldingViewScale;
                break;
                case CameraMode.Bat:
                    coeffFactor = ManagerSingleton<CameraManager>.Instance.CameraConstants.BattingViewScale;
                break;
                default:
                    coeffFactor = 1.0f;
                break;
            }

            _currentScaleFactor = coeffFactor;
			SetRunningAnimParams();

            GetTransform().localScale   = InitialScale * _currentScaleFactor;
        }

		protected void ResetLocalTransform() {
			// Resets the Mecanim object's local position and rotation to zero, leaving the parent
			// transform unchanged.
			Transform target			= Mecanim.transform;
			if ( null != target ) {
				target.localPosition	= Vector3.zero;
				target.localRotation	= Quaternion.identity;
			}
        }

		#region IStateSyncedObject methods

        public bool IsLookingAtBall { get; set; }

        bool CheckVisibility() { 
            return true;    // 원래 Field 내의 모든 객체가 그려지므로 Visibility 보장 필요없이 sync를 항상 돌리는 것이 default
        } 

		protected virtual bool StopNetworkSyncWhenInvisible {
			get { return true; }
		}

        /// <summary>
        /// Writes one bool, which is the only value that the static DeserializeNetworkView reads
        /// back.
        /// </summary>
        public virtual void SerializeNetworkView( BinaryWriter writer ) {
            writer.Write( IsLookingAtBall );
        }

        public virtual void DeserializeNetworkView( BinaryReader reader, int number ) {
            DeserializeNetworkView( this, reader );
        }
		
        /// <summary>
        /// Reads and discards one character's data when there is no matching character, so later
        /// data in the stream stays aligned.
        /// </summary>
        public static void FlushStreamData( BinaryReader reader ) {
            DeserializeNetworkView( null, reader );
        }
		
		static void DeserializeNetworkView( Character character, BinaryReader reader ) {
			Boolean	is_looking_at_ball 	= reader.ReadBoolean();
			
			if ( null != character ) {
				character.IsLookingAtBall	= is_looking_at_ball;
                if ( !character._isVisible ) {
                    // in fact, it's redundant statements because the first stream data
                    // already turned on visibility.
                    character.SetClientVisibility( true );
                }
			}		
		}
		
		public abstract eStateSyncedObjectType StateSyncedObjectType { get; }
		public abstract int StateSyncedObjectNumber { get; }
		public abstract int StateSyncSkipPerUpdate { get; }
	    public bool StateSyncRequired {
	        get {
                // Sync continues for a hidden character only when a subclass turns
                // StopNetworkSyncWhenInvisible off.
                return _isVisible || !StopNetworkSyncWhenInvisible;
	        }
	    }
		
		#endregion
		
	    /// <summary>
	    /// Only a non-observer in a multiplayer game sends, so received RPCs are not sent again
	    /// from observers.
	    /// </summary>
	    public void SendServerToClientRPC( string name, RPCMode mode, params object[] args ) {
            if ( IsMultiplayer && !IsNetworkObserver ) {
                SendRPC( name, mode, args );
            }
        }

        public void SendRPC( string name, RPCMode mode, params object[] args ) {
            if ( MultiplayerManager.IsConnected ) {
                // Sends through this object's networkView, and only while MultiplayerManager
                // reports a connection.
                ManagerSingleton<RPCManager>.Instance.SendRPC( networkView, eRPCType.Character, name, mode, args );
            }
        }
	}
}
