/*
 * Defines the run, swing, tag-up and wait-for-catch states of a baseball runner's state machine.
 * Each state sets up animation and flags on the shared Runner in In. Execute or BatLogic first
 * runs the machine's event transitions and stops for that tick if one fires. Out puts shared state
 * back. RunnerStateRun chooses between three movement modes: animation-driven intros under root
 * motion, casual walking toward a target point, and script steering with a timed change-direction
 * clip. RunnerStateSwing hooks BatLogic onto the simulation manager's bat-logic event while it is
 * active and drives a BattingSimulation from it.
 */
using UnityEngine;

namespace Game
{
  public class RunnerStateRun : RunnerState
  {
    /// <summary>
    /// Normalized clip time (0 to 1) at which a turn counts as finished, and the rest of the clip
    /// is cut off. For example, with a 1.0 s clip the turn ends 0.64 s in.
    /// </summary>
    const float _animChangingDirectionProgressionDone = 0.64f;

    // change direction handling
    bool    _playingChangeDirectionAnim = false;
    // root motion animation modes
    bool    _noDoubterHRAnim = false;
    /// <summary>
    /// Like _noDoubterHRAnim, these flags make IsRootMotionControlled return true, which hands
    /// positioning to the animation until the running clip is reached.
    /// </summary>
    bool    _hitByPitchAnim = false;
    bool    _overrunContinue = false;

    // casual locomotion (used to control walking and trotting towards a target)
    bool    _casualLocomotion = false;
    /// <summary>
    /// Point the runner is turned toward every frame while _casualLocomotion is set. Reaching it
    /// does not stop anything in this code.
    /// </summary>
    Vector3 _casualLocomotionTarget;
    /// <summary>
    /// Set once the random casual walk speed has been applied, so UpdateCasualLocomotion rolls it
    /// only once per entry into the state.
    /// </summary>
    bool    _casualLocomotionSpeedSet = false;

    //---------------------------------------
    public RunnerStateRun()
    {
    }

    //---------------------------------------
    protected override void Awake()
    {
      base.Awake();
    }

    //---------------------------------------
    public override bool In()
    {
      // Clear every mode flag so nothing carries over from an earlier stay in this state.
      _playingChangeDirectionAnim = false;
      _noDoubterHRAnim = false;
      _hitByPitchAnim = false;
      _overrunContinue = false;
      _casualLocomotion = false;
      _casualLocomotionTarget = Vector3.zero;
      _casualLocomotionSpeedSet = false;

      Runner.SetIdleBlendValue(Runner.GetRandomNormalIdleBlend());
      Runner.SetRunningAnimationSpeed(Runner.MaxMovingSpeed);

      // batter leaving home plate in a dead ball play
      if (Runner.IsBatter &&
          Runner.CurrentBase.BaseType == eBaseType.ke_HomePlate &&
          (ManagerSingleton<BallGameModel>.Instance.DeadBallType != eDeadBallType.None))
      {
        // The branches run in order of precedence: hit by pitch, walk, no-doubter home run, bunt,
        // then a swing-to-run if one is not already under way. Only the first match applies.
        if (ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.Result == AtBat.AtBatResult.HitByPitch)
        {
          _hitByPitchAnim = true;
          _casualLocomotionTarget = Runner.NextBase.transform.position;
          // Setting 0.4 slows the animation to a walk. Position then comes from root motion,
          // because _hitByPitchAnim makes IsRootMotionControlled true.
          Runner.SetRunningAnimationSpeedDirect(0.4f);
          Runner.PlayAnim(OffAnimHelper.AnimType.HitByPitchWalk);
        }
        else if (ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.Result == AtBat.AtBatResult.Walk)
        {
          // This branch sets no local mode flag. Whether the walk is root-motion driven therefore
          // depends on Runner.IsWalking and Runner.IsBatter in IsRootMotionControlled.
          Runner.StatusFlags.SetFlag((uint)Runner.eStatusFlags.LookForBall);
          _casualLocomotionTarget = Runner.NextBase.transform.position;
          Runner.PlayAnim(OffAnimHelper.AnimType.Walk);
          Runner.SetRunningAnimationSpeedDirect(0.4f);

          // add random walking anim variation
          if (ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.BattingRightHanded)
          {
            // Picks a random variant from the animation group that matches the batter's
            // handedness.
            Runner.SetRandomAnimParam("Walks.TakeWalk_Right");
          }
          else
          {
            Runner.SetRandomAnimParam("Walks.TakeWalk_Left");
          }
        }
        else if (ManagerSingleton<BallGameModel>.Instance.IsNoDoubter)
        {
          _noDoubterHRAnim = true;
          Runner.PlayAnim(OffAnimHelper.AnimType.NoDoubterHR);

          // add random home run anim variation
          if (ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.BattingRightHanded)
          {
            Runner.SetRandomAnimParam("SwingNoDoubterHRs.SwingToHR_Right");
          }
          else
          {
            Runner.SetRandomAnimParam("SwingNoDoubterHRs.SwingToHR_Left");
          }
        }
        else if (Runner.IsBunting)
        {
          // A bunting batter keeps the bunt clip already playing. Only the Swinging flag and full
          // animation speed are set.
          Runner.StatusFlags.SetFlag((uint)Runner.eStatusFlags.Swinging);
          Runner.SetRunningAnimationSpeedDirect(1.0f);
        }
        else if (!Runner.IsSwingToRun)
        {
          // Skipped when a swing-to-run is already under way, so that clip is not restarted.
          Runner.StatusFlags.SetFlag((uint)Runner.eStatusFlags.Swinging);
          Runner.PlayAnim(OffAnimHelper.AnimType.SwingToRun);
          Runner.SetRunningAnimationSpeedDirect(1.0f);
          if (ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.BattingRightHanded)
          {
            Runner.SetRandomAnimParam("SwingToRuns.SwingToRun_Right");
          }
          else
          {
            Runner.SetRandomAnimParam("SwingToRuns.SwingToRun_Left");
          }
        }

      }
      // runner overrunning a base: continue the overrun animation under root motion
      else if (Runner.Mecanim.GetCurrentAnimatorStateInfo(0).nameHash == OffAnimHelper.OverrunStateHash)
      {
        // Layer 0 is still in the overrun state, so the continuation clip plays under root motion.
        // OverrunContinueState 0 picks the left variant and any other value picks the right.
        Runner.Mecanim.applyRootMotion = true;

        _overrunContinue = true;

        if (Runner.OverrunContinueState == 0)
        {
          Runner.PlayAnim(OffAnimHelper.AnimType.OverrunContinueL);
        }
        else
        {
          Runner.PlayAnim(OffAnimHelper.AnimType.OverrunContinueR);
        }
      }
      // needs to be evaluated before casual locomotion
      else if (Runner.IsWalking)
      {
        // A walking runner heads for the next base using casual locomotion over root motion.
        _casualLocomotionTarget = Runner.NextBase.transform.position;

        _casualLocomotion = true;
        Runner.Mecanim.applyRootMotion = true;

        // A random walk speed between 0.1 and 0.6 varies the pace between runners. Walking to home
        // plate always uses 0.5 instead.
        float walkSpeed = Runner.GetRandomCasualWalkSpeed(0.1f, 0.6f);
        if (Runner.NextBase.BaseType == eBaseType.ke_HomePlate)
        {
          walkSpeed = 0.5f;
        }
        Runner.SetRunningAnimationSpeedDirect(walkSpeed);
        Runner.PlayAnim(OffAnimHelper.AnimType.CasualLocomotionState);
      }
      // dead ball play: runners walk
      else if (ManagerSingleton<BallGameModel>.Instance.DeadBallType != eDeadBallType.None)
      {
        // In a dead ball, a runner not in swing-to-run walks using casual locomotion. One still in
        // swing-to-run stays under root-motion control and only gets animation speed 0.6.
        if (!Runner.IsSwingToRun)
        {
          _casualLocomotion = true;
        }
        else
        {
          Runner.SetRunningAnimationSpeedDirect(0.6f);
        }

        Runner.Mecanim.applyRootMotion = true;

        // batter, or a runner already on the move
        if (Runner.IsBatter ||
            Runner.MovementManager.ActualMoveSpeed > 0.0f)
        {
          // A batter still at home plate has every flag cleared again, so no casual locomotion
          // runs. SwingToRun is requested first and StrikeOut is the last PlayAnim call.
          if (Runner.IsAtLocation(eBaseType.ke_HomePlate) &&
                !Runner.IsSwingToRun)
          {
            _playingChangeDirectionAnim = false;
            _noDoubterHRAnim = false;
            _hitByPitchAnim = false;
            _overrunContinue = false;
            _casualLocomotion = false;
            _casualLocomotionTarget = Runner.NextBase.transform.position;
            _casualLocomotionSpeedSet = false;

            Runner.StatusFlags.SetFlag((uint)Runner.eStatusFlags.Swinging);
            Runner.PlayAnim(OffAnimHelper.AnimType.SwingToRun);
            Runner.SetRunningAnimationSpeedDirect(1.0f);
            if (ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.BattingRightHanded)
            {
              Runner.SetRandomAnimParam("SwingToRuns.SwingToRun_Right");
            }
            else
            {
              Runner.SetRandomAnimParam("SwingToRuns.SwingToRun_Left");
            }

            Runner.PlayAnim(OffAnimHelper.AnimType.StrikeOut);
          }
          else
          {
            _casualLocomotionTarget = Runner.NextBase.transform.position;
            Runner.PlayAnim(OffAnimHelper.AnimType.StrikeOut);
          }
        }
        else
        {
          // A runner standing still turns back toward its current base rather than the next one.
          _casualLocomotionTarget = Runner.CurrentBase.transform.position;
          Runner.PlayAnim(OffAnimHelper.AnimType.CasualLocomotionState);
        }

        // set immediately so it doesn't start by jolting then decelerating
        Runner.MovingSpeed = Runner.WalkSpeed;
      }
      // make initial runner movement direction fit initial orientation during loaded state
      // - otherwise they'll spin unnaturally to move towards their destination
      else if (!Runner.IsChangingDirection && !Runner.IsVeering && Runner.CurrentAction != null)
      {
        // ActionTarget's y component is used as world z and height is flattened to 0, so facing is
        // computed on the ground plane.
        Vector3 pos = new Vector3(
            Runner.CurrentAction.ActionTarget.x,
            0.0f,
            Runner.CurrentAction.ActionTarget.y);

        // UpdateDirection also clears _playingChangeDirectionAnim.
        UpdateDirection(pos);
      }

      return false;
    }

    //----------------------------------------------------
    public override bool Execute()
    {
      // Base-event transitions are checked first. When one fires, returning true at once skips all
      // of this frame's movement.
      if (GetSM().ExecuteTransitions((int) eEventTypes.Base))
      {
        return true;
      }
              
      // re-enable direction changes once no change is in progress
      if (!Runner.IsChangingDirection &&
          !Runner.CanChangeDirection &&
          !_playingChangeDirectionAnim &&
          !Runner.IsAnimPlaying(OffAnimHelper.ChangeDirectionTagHash))
      {
        // Turns are allowed again only when no turn is requested, none is being played and no clip
        // tagged change-direction is still active.
        Runner.RemainingTimeToChangeDirection = 0.0f;
        Runner.CanChangeDirection = true;
      }

      // The root-motion update may switch to casual locomotion or clear every root-motion flag.
      // That is why IsRootMotionControlled is evaluated again below instead of being cached.
      if (IsRootMotionControlled())
      {
        UpdateRootMotionControlled();
      }

      if (_casualLocomotion)
      {
        UpdateCasualLocomotion(_casualLocomotionTarget);
      }
      
      // normal direction and velocity control
      if (!IsRootMotionControlled() &&
          !_casualLocomotion)
      {
        // Script steering runs only when neither root motion nor casual locomotion owns the
        // runner. A blocked runner instead has any turn stopped and animation speed set to 0.
        if (!Runner.IsBlocked)
        {
          // beginning change direction
          if (!_playingChangeDirectionAnim &&
              Runner.IsChangingDirection &&
              Runner.IsAnimPlaying(OffAnimHelper.RunningStateTagHash))
          {
            // A turn starts only from the running clip, so the turn animation never begins over an
            // intro or another clip.
            PlayChangingDirectionAnimation();
          }

          if (_playingChangeDirectionAnim)
          {
            UpdateChangingDirectionAnimation();
          }

          // standard direction and velocity
          if (!_playingChangeDirectionAnim)
          {
            // always reset to start running state
            if (!Runner.IsAnimPlaying(OffAnimHelper.RunningStateTagHash))
            {
              // When anything else is playing, for example right after a turn or an intro ends,
              // the locomotion state is restarted.
              Runner.PlayAnim(OffAnimHelper.AnimType.LocomotionState);
              Runner.SetRunningAnimationSpeed(Runner.MaxMovingSpeed);
            }

            // move along the move direction and face forwards
            if (!Runner.IsVeering)
            {
              // One frame's step along MoveDirection, assuming it is unit length. For example,
              // MaxMovingSpeed 8 and DeltaTime 0.02 give a 0.16-unit step, and that length is also
              // passed as the move limit.
              Vector3 toTarget = Runner.MoveDirection * Runner.MaxMovingSpeed * GetSM().DeltaTime;
              Runner.MoveToward(Runner.GetPosition() + toTarget,
                  toTarget.magnitude);

              Runner.SetRunningAnimationSpeed(Runner.MaxMovingSpeed);
              Runner.FaceDirection_XZ(Runner.MoveDirection);
            }

            // look for a base to approach
            if (Runner.ShouldTriggerApproachBase())
            {
              // Checked every frame of normal steering. Once it triggers, the runner switches to
              // approaching TargetBase.
              Runner.ApproachBase(false, Runner.TargetBase, true);
            }
          }
        }
        else
        {
          if (_playingChangeDirectionAnim)
          {
            StopDirectionChange();
          }

          Runner.StatusFlags.ClearFlag((uint)Runner.eStatusFlags.ChangingDirection);
          Runner.SetRunningAnimationSpeed(0.0f);
        }
      }

      return base.Execute();
    }

    //----------------------------------------------------
    public override void Out()
    {
      // Puts back the shared Runner state this state may have changed: LookForBall,
      // CanChangeDirection, animation speed and the hit-by-pitch walk trigger.
      Runner.StatusFlags.ClearFlag((uint)Runner.eStatusFlags.LookForBall);
      _playingChangeDirectionAnim = false;
      Runner.CanChangeDirection = true;
      Runner.SetRunningAnimationSpeed(0.0f);
      Runner.Mecanim.ResetTrigger(OffAnimHelper.IsHitByPitchWalkHash);

      // make sure to pre-empt the case where the runner is left facing the wrong direction
      if (!Runner.IsChangingDirection &&
          !Runner.IsSliding &&
          Runner.RunningMode != Game.Runner.eRunningMode.ApproachBase &&
          !Runner.IsBatting &&
          !Runner.IsSwingToRun)
      {
        // Turns toward the next base unless something else controls facing: a turn, a slide, a
        // base approach, batting or swing-to-run.
        UpdateDirection(Runner.NextBase.transform.position);
      }
    }

    //----------------------------------------------------
    void UpdateCasualLocomotion(Vector3 target)
    {
      // when casual loco starts, randomize speed a bit for desynchronized feeling
      // - not adjusted during a dead ball state
      if (ManagerSingleton<BallGameModel>.Instance.DeadBallType == eDeadBallType.None &&
           !_casualLocomotionSpeedSet &&
           Runner.IsAnimStatePlaying(OffAnimHelper.CasualLocoStateHash))
      {
        // The speed is rolled once per entry, within 0.1 to 0.2, and only after the casual
        // locomotion clip is actually playing. During a dead ball, the speed chosen in In is kept.
        _casualLocomotionSpeedSet = true;
        float walkSpeed = Runner.GetRandomCasualWalkSpeed(0.1f, 0.2f);
        Runner.SetRunningAnimationSpeedDirect(walkSpeed);
      }

      UpdateDirection(target);
    }

    //----------------------------------------------------
    bool IsRootMotionControlled()
    {
      // True while an animation drives position: a walking batter, a swing-to-run, or any of the
      // three local intro flags.
      return
        (Runner.IsWalking && Runner.IsBatter) || 
        Runner.IsSwingToRun || _noDoubterHRAnim || _hitByPitchAnim ||
        _overrunContinue;
    }

    //----------------------------------------------------
    void UpdateRootMotionControlled()
    {
      // face 45 degrees unless continuing an overrun
      if (!_overrunContinue)
      {
        // Fixed world yaw of 45 degrees while an intro plays. An overrun continuation keeps its
        // own facing.
        Runner.SetRotation(Quaternion.Euler(new Vector3(0.0f, 45.0f, 0.0f)));
      }

      // Reaching the running clip means the scripted root-motion intro has ended; control then
      // switches to casual locomotion when walking or in a dead ball, or else to plain steering.
      if (Runner.IsAnimPlaying(OffAnimHelper.RunningStateTagHash))
      {
        StopRootMotionControlled();

        // Must follow StopRootMotionControlled, which clears _casualLocomotion and turns root
        // motion off. This restores both for a walk or a dead ball.
        if (Runner.IsWalking)
        {
          _casualLocomotion = true;
          Runner.Mecanim.applyRootMotion = true;
        }
        else if (ManagerSingleton<BallGameModel>.Instance.DeadBallType != eDeadBallType.None)
        {
          _casualLocomotion = true;
          Runner.Mecanim.applyRootMotion = true;
        }
      }
    }

    //----------------------------------------------------
    void StopRootMotionControlled()
    {
      // Clears every intro flag and casual locomotion, resets the facial mood and turns root
      // motion off. Callers that want casual locomotion must set it again afterwards.
      Runner.StatusFlags.ClearFlag((uint)Runner.eStatusFlags.Swinging);
      _noDoubterHRAnim = false;
      _hitByPitchAnim = false;
      _overrunContinue = false;
      _casualLocomotion = false;

      FacialAnimHelper.UpdateFacialMood(FacialAnimHelper.AnimType.Default, Runner);

      Runner.Mecanim.applyRootMotion = false;

      // clear blend tag manually to ensure the default running animation is played
      Runner.ClearCurrentAnim();
    }

    //----------------------------------------------------
    void UpdateDirection(Vector3 target)
    {
      // Every call cancels the local turn flag, so casual locomotion and In's initial facing end a
      // turn mode without clearing the Runner's ChangingDirection status.
      _playingChangeDirectionAnim = false;
      Runner.FaceDirection_XZ(target - Runner.GetPosition());
    }

    //----------------------------------------------------
    void PlayChangingDirectionAnimation()
    {
      // Root motion carries the runner through the turn clip. CanChangeDirection stays false until
      // Execute re-enables it after the clip, and ChangeDirectionCounter counts each turn started.
      _playingChangeDirectionAnim = true;
      Runner.Mecanim.applyRootMotion = true;
      Runner.CanChangeDirection = false;
      Runner.PlayAnim(OffAnimHelper.AnimType.ChangeDirection);
      Runner.Mecanim.ResetTrigger(OffAnimHelper.IsApproachBaseHash);

      Runner.ChangeDirectionCounter++;
    }

    //----------------------------------------------------
    void UpdateChangingDirectionAnimation()
    {
      // Acts only while the layer 0 state carries the change-direction tag. Until the animator
      // reports that tag, for example while still transitioning in, nothing is updated.
      AnimatorStateInfo animStateInfo = Runner.Mecanim.Animator.GetCurrentAnimatorStateInfo(0);
      if (animStateInfo.tagHash == OffAnimHelper.ChangeDirectionTagHash)
      {
        // stop change direction early
        if (animStateInfo.normalizedTime >= _animChangingDirectionProgressionDone)
        {
          StopDirectionChange();
        }
        else
        {
          // compute the remaining turn time from the clip progression
          float turnCompleteClipTime = _animChangingDirectionProgressionDone * animStateInfo.length;
          float currentClipTime = animStateInfo.normalizedTime * animStateInfo.length;
          Runner.RemainingTimeToChangeDirection = turnCompleteClipTime - currentClipTime;
        }
      }
    }

    //----------------------------------------------------
    void StopDirectionChange()
    {
      // Undoes PlayChangingDirectionAnimation, except CanChangeDirection, which Execute restores
      // once no change-direction clip is playing.
      Runner.StatusFlags.ClearFlag((uint)Runner.eStatusFlags.ChangingDirection);
      _playingChangeDirectionAnim = false;

      Runner.RemainingTimeToChangeDirection = 0.0f;
      Runner.Mecanim.applyRootMotion = false;

      // clear blend tag manually to ensure the default running animation is played
      Runner.ClearCurrentAnim();
    }
  }

  public class RunnerStateSwing : RunnerStateBatting
  {
    /// <summary>
    /// Makes sure RunToNextBase is called only once per swing after a hit.
    /// </summary>
    private bool _runCommandSent = false;
    /// <summary>
    /// Created anew in each In for a swing or a bunt and advanced by BatLogic.
    /// </summary>
    private BattingSimulation _batSimulation = null;

    //---------------------------------------------
    public RunnerStateSwing()
    {
    }

    //---------------------------------------------
    protected override void Awake()
    {
      base.Awake();
    }

    //---------------------------------------------
    public override bool In()
    {
      // Debug.Break pauses the Unity editor at swing start when this tuning flag is set.
      if (ManagerSingleton<BallGameModel>.Instance.BatConstants.PauseOnSwing)
      {
        UnityEngine.Debug.Break();
      }

      Runner.ClearHitByPitch();

      _runCommandSent = false;
      Runner.EnableBat(true);

      // Batting difficulty comes from the offensive user's CPU difficulty setting combined with
      // whether that user is AI-controlled.
      User offenseUser = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserOffense();
      eAiDifficulty offenseUserDifficulty = offenseUser.Options.CpuDifficulty;
      bool offenseIsAi = (offenseUser.Device == GameFramework.Device.Ai);
      BattingDifficulty batDifficulty = offenseUserDifficulty.ToBattingDifficulty(offenseIsAi);

      if (Runner.IsBunting)
      {
        // The debug hit-info object is replaced for each swing, and BatLogic later passes it to
        // UpdateSimulation.
        Singleton<Game.debug.DebugInfo>.Instance.BattingInfo.BatHitInfo = new BuntHitInfo();
        _batSimulation = new BattingSimulation(Baseball, Runner, BatConstants.SwingType.Bunt, batDifficulty);
        AnimData buntAnim = OffAnimHelper.GetBuntData(Runner.PlayerData.BattingHeight);
        Runner.PlayAnim(buntAnim);
      }
      else
      {
        Singleton<Game.debug.DebugInfo>.Instance.BattingInfo.BatHitInfo = new SwingHitInfo();
        _batSimulation = new BattingSimulation(Baseball, Runner, BatConstants.SwingType.Swing, batDifficulty);

        // find out if we are in the loaded anim state, cause sometimes we need to play the loaded anim to get to swing
        bool isLoaded = Runner.Mecanim.Animator.GetCurrentAnimatorStateInfo(0).nameHash == OffAnimHelper.LoadedStateHash;

        // SwingState starts from the loaded pose, and SwingStateFromIdle is used otherwise.
        if (isLoaded)
        {
          Runner.PlayAnim(OffAnimHelper.AnimType.SwingState);
        }
        else
        {
          Runner.PlayAnim(OffAnimHelper.AnimType.SwingStateFromIdle);
        }
      }

      // Runs after the animation request and before BatLogic is subscribed, so the first bat-logic
      // tick sees a prepared simulation.
      _batSimulation.InitializeSwing();

      Runner.StatusFlags.SetFlag((uint)Runner.eStatusFlags.BatSwing);

      // BatLogic runs on the simulation manager's bat-logic event, not through Execute. Out and
      // OnDestroy both unsubscribe it, since a live subscription keeps calling into this state.
      ManagerSingleton<SimulationManager>.Instance.OnBatLogic += BatLogic;

      return true;
    }

    //---------------------------------------------
    public void BatLogic()
    {
      // Transitions with no event filter are checked first on every tick, and a fired one ends the
      // tick.
      if (GetSM().ExecuteTransitions())
      {
        return;
      }

      if (ManagerSingleton<BallGameModel>.Instance.Baseball.IsHit)
      {
        // send the runner to first
        if (!_runCommandSent && 
            !ManagerSingleton<BallGameModel>.Instance.IsBallFoul &&
            !ManagerSingleton<BallGameModel>.Instance.IsFoulTipOrPossibleFoulTip)
        {
          // Only for a fair ball: foul balls and possible foul tips do not send the batter. The
          // flag stops repeat calls on later ticks.
          _runCommandSent = true;
          Runner.RunToNextBase();
        }
      }
      else
      {
        if (Runner.BattingState == BattingState.Idle)
        {
          // With no hit and the batter back to idle, a new UpToBat action puts the batter back up.
          Runner.CurrentAction = new UpToBat(Runner, eDefensePosition.ke_None, Runner.RunnerController);
        }
        else
        {
          if (Runner.IsBunting)
          {
            // Projecting the normalized controller displacement onto the strike zone's right axis
            // gives an aim value between -1 and 1. A zero displacement gives 0.
            Vector3 screenSpaceDirection = Runner.BatterController.Displacement.normalized;
            float hitDirectionDot = Vector3.Dot(screenSpaceDirection, ManagerSingleton<BallGameModel>.Instance.StrikeZoneCollider.transform.right);
            _batSimulation.SetBuntAiming(hitDirectionDot);
            float buntAngle = GetBuntAngle();
            Runner.Mecanim.SetFloat(OffAnimHelper.BuntAngleHash, buntAngle);
          }
          else
          {
            // A swing advances its timing by the state machine's delta time, whereas a bunt is
            // re-aimed every tick instead.
            _batSimulation.UpdateSwingTime(GetSM().DeltaTime);
          }

          if (_batSimulation.UpdateSimulation(Singleton<Game.debug.DebugInfo>.Instance.BattingInfo.BatHitInfo))
          {
            // When UpdateSimulation returns true, a bunt fires the bunt-hit trigger and the
            // PauseOnBallHit flag may break into the editor.
            if (Runner.IsBunting)
            {
              Runner.SetBuntHitAnimTrigger();
            }

            if (ManagerSingleton<BallGameModel>.Instance.BatConstants.PauseOnBallHit)
            {
              UnityEngine.Debug.Break();
            }
          }
        }
      }
    }

    //---------------------------------------------
    public override void Out()
    {
      // Mirrors the subscription made in In.
      ManagerSingleton<SimulationManager>.Instance.OnBatLogic -= BatLogic;

      Runner.StatusFlags.ClearFlag((uint)Runner.eStatusFlags.BatSwing);

      Runner.Mecanim.SetFloat(OffAnimHelper.BuntAngleHash, 0.0f);

      // once the pitch has been thrown, reset the loaded swing trigger
      if(ManagerSingleton<BallGameModel>.Instance.WasBallPitched)
      {
        Runner.Mecanim.ResetTrigger(OffAnimHelper.IsLoadSwingHash);
      }

      // Also returns the bunt angle to neutral and drops the BatSwing flag, so no swing state
      // outlives this state.
      Runner.SwingInfo.IsSwinging = false;
    }

    //--------------------------------
    protected virtual void OnDestroy()
    {
      // Unsubscribes only while the manager singleton is still valid, for example not after it has
      // been torn down first.
      if (ManagerSingleton<SimulationManager>.IsValid())
      {
        ManagerSingleton<SimulationManager>.Instance.OnBatLogic -= BatLogic;
      }
    }

    //--------------------------------
    private float GetBuntAngle()
    {
      // Maps the aim to the animator's bunt angle: Left gives 1, Right gives -1 and anything else
      // gives 0. The sign then flips for left-handed batters, so a left-hander aiming Left gives
      // -1.
      float hitDirection = 0.0f;

      if (_batSimulation.AimedHitDirection == HitDirection.Left)
      {
        hitDirection = 1.0f;
      }
      else if (_batSimulation.AimedHitDirection == HitDirection.Right)
      {
        hitDirection = -1.0f;
      }

      // reverse for left-handed hitters
      if (!ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.BattingRightHanded)
      {
        hitDirection *= -1.0f;
      }

      return hitDirection;
    }
  }

  public class RunnerStateTag : RunnerState
  {
    //--------------------------------------
    public RunnerStateTag() { }

    //---------------------------------------
    public override bool In()
    {
      // The runner stands idle facing the next base. Execute only watches RunnerTag events for the
      // way out.
      Runner.PlayAnim(OffAnimHelper.AnimType.IdleState);
      Runner.FaceDirection_XZ(Runner.NextBase.GetPosition() - Runner.GetPosition());
      return true;
    }

    //-----------------------------------------------
    public override bool Execute()
    {
      if (GetSM().ExecuteTransitions((int)eEventTypes.RunnerTag))
      {
        return true;
      }

      return base.Execute();
    }
  }

  public class RunnerStateWaitForCatch : RunnerState
  {
    //--------------------------------------
    public RunnerStateWaitForCatch()
    { 
    }

    //---------------------------------------
    public override bool In()
    {
      // Stops the run animation and has the runner watch the ball. Out clears the look flag again.
      Runner.SetRunningAnimationSpeed(0.0f);
      Runner.IsLookingAtBall = true;
      return true;
    }

    //----------------------------------------------
    public override bool Execute()
    {
      if (GetSM().ExecuteTransitions((int)eEventTypes.RunnerTag))
      {
        return true;
      }

      return base.Execute();
    }

    //---------------------------------------
    public override void Out()
    {
      Runner.IsLookingAtBall = false;
    }
  }
}
