/*
 * Decides what a fielder does by replacing its CurrentAction in response to BallGameModel events:
 * hits, throws, dead balls, rundowns, pickoffs, overthrows and half-inning changes.
 * RegisterDelegates subscribes the handlers, and most of them first check whether the event names
 * this fielder's defensive position. Execute then advances the chosen action every frame through
 * its AI or user path. Actions report completion through CurrentAction_OnFinished or through
 * callbacks such as ChaseRunnerWhenCatchBall, FinishThrow and ReturnToRunDownCover, which chain
 * the next step. Shared state lives on the Fielder (runDownCoverInfo, Throw, AssignedBase) and on
 * the model's Bases, and base release only clears a DefendingFielder that still names this
 * fielder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
  public class FielderRoleBase : RoleBase<FielderAction>
  {
    /// <summary>
    /// The fielder this role drives; handlers compare event positions against its DefensivePosition
    /// to decide whether an event is meant for it.
    /// </summary>
    protected readonly Fielder _fielder;

    /// <summary>
    /// Seconds left before _delay_action runs; -1 means nothing is pending, and Execute only counts
    /// down while the value is above 0.001.
    /// </summary>
    private float _delay = -1f;
    private Action _delay_action;

    protected FielderRoleBase(Fielder fielder)
    {
      _fielder = fielder;
    }

    public override void Execute(float deltaTime)
    {
      if (CurrentAction != null)
      {
        // The AI path is taken when the controller is in AI mode, this fielder is not focused, AI
        // is forced, or fielding is assisted; only a focused, user-controlled fielder gets
        // ExecuteUser.
        if (_fielder.FielderController.AiMode || !_fielder.FielderController.FielderIsFocused || _fielder.FielderController.ForceAIControll || _fielder.FielderController.AssistedFielding)
        {
          // With the no-reaction cheat on, AI-driven actions are not advanced this frame, while
          // user-driven ones still run.
          if (!ManagerSingleton<BallGameModel>.Instance.NoAIFielderReactionCheat)
          {
            CurrentAction.ExecuteAI(deltaTime);
          }
        }
        else
        {
          CurrentAction.ExecuteUser(deltaTime);
        }
      }

      // Counts down with Unity's frame time, not the deltaTime argument. Example: a 0.5 s delay
      // fires on the frame where elapsed time reaches about 0.499 s. The delay is set back to -1
      // before the call, so the call runs once.
      if (_delay > 0.001f)
      {
        _delay -= Time.deltaTime;
        if (_delay <= 0.001f && _delay_action != null)
        {
          _delay = -1f;
          _delay_action();
        }
      }
    }

    /// <summary>
    /// Subscribes the shared handlers on the model singleton; subclasses add theirs after calling
    /// this. UnregisterDelegates must remove exactly the same set, or a discarded role keeps
    /// reacting.
    /// </summary>
    protected override void RegisterDelegates()
    {
      ManagerSingleton<BallGameModel>.Instance.OnBallHit += OnBallHit;
      ManagerSingleton<BallGameModel>.Instance.OnBallDead += OnBallDead;
      ManagerSingleton<BallGameModel>.Instance.OnThrowBall += OnThrowBall;
      ManagerSingleton<BallGameModel>.Instance.OnBallThrownAttempt += OnBallThrownAttempt;
      ManagerSingleton<BallGameModel>.Instance.OnBetweenHalfInningStarted += OnBetweenHalfInningStarted;
      ManagerSingleton<BallGameModel>.Instance.OnRunDownEnded += OnRunDownEnded;
      ManagerSingleton<BallGameModel>.Instance.OnRunDownThrowPointReached += OnRunDownThrowPointReached;
      ManagerSingleton<BallGameModel>.Instance.OnDefendBase += OnDefendBase;
      ManagerSingleton<BallGameModel>.Instance.OnFocusedFielderChanged += OnFocusedFielderChanged;
      ManagerSingleton<BallGameModel>.Instance.OnThrownBallMissedTarget += OnThrownBallMissedTarget;
      ManagerSingleton<BallGameModel>.Instance.OnOverthrow += OnOverthrow;
    }

    protected override void UnregisterDelegates()
    {
      ManagerSingleton<BallGameModel>.Instance.OnBallHit -= OnBallHit;
      ManagerSingleton<BallGameModel>.Instance.OnBallDead -= OnBallDead;
      ManagerSingleton<BallGameModel>.Instance.OnThrowBall -= OnThrowBall;
      ManagerSingleton<BallGameModel>.Instance.OnBallThrownAttempt -= OnBallThrownAttempt;
      ManagerSingleton<BallGameModel>.Instance.OnBetweenHalfInningStarted -= OnBetweenHalfInningStarted;
      ManagerSingleton<BallGameModel>.Instance.OnRunDownEnded -= OnRunDownEnded;
      ManagerSingleton<BallGameModel>.Instance.OnRunDownThrowPointReached -= OnRunDownThrowPointReached;
      ManagerSingleton<BallGameModel>.Instance.OnDefendBase -= OnDefendBase;
      ManagerSingleton<BallGameModel>.Instance.OnFocusedFielderChanged -= OnFocusedFielderChanged;
      ManagerSingleton<BallGameModel>.Instance.OnThrownBallMissedTarget -= OnThrownBallMissedTarget;
      ManagerSingleton<BallGameModel>.Instance.OnOverthrow -= OnOverthrow;
    }

    private void OnBallCaughtActionByOther()
    {
    }

    /// <summary>
    /// Every role hears the hit; AssignPlaybookActions gives the catch to the named best catcher
    /// and a playbook move to all others.
    /// </summary>
    private void OnBallHit(eHitType hitType, CatchInfo catchInfo, eDefensePosition bestCatcher)
    {
      AssignPlaybookActions(bestCatcher);
    }

    public void SetAsBestCatcher(bool forceChase)
    {
      // Replaces whatever the fielder was doing with a catch attempt; forceChase is passed
      // straight to CatchBall.
      CurrentAction = new CatchBall(_fielder, CurrentAction_OnFinished, ChaseRunnerWhenCatchBall, OnBallCaughtActionByOther, forceChase);
    }

    public void StartRunDownCover(Vector3 coverPosition, eDefensePosition defencePosition)
    {
      // A throw or catch in progress is not interrupted to cover a rundown; the request is dropped
      // instead.
      if (_fielder.CurrentAction == null || (_fielder.CurrentAction.ActionType != eActionType.ThrowBall &&
                                             _fielder.CurrentAction.ActionType != eActionType.CatchBall))
      {
        CurrentAction = new RunDownCover(_fielder, coverPosition, defencePosition);
      }
    }

    private void OnRunDownEnded(Runner runner)
    {
      // Only the fielder whose rundown target is the runner that left the rundown cancels its own
      // rundown state.
      if (_fielder.runDownCoverInfo != null && _fielder.runDownCoverInfo.RunDownTarget == runner)
      {
        _fielder.CancelRundown();
      }
    }

    public void StartRundownTagRunner(eBaseType firstBase, eBaseType nextBase, Runner runner)
    {
      // SetNewRundownInformation decides whether this fielder joins the rundown; on false nothing
      // else happens.
      if (_fielder.SetNewRundownInformation(firstBase, nextBase, runner))
      {
        runner.runDownCoverInfo.TaggingFielder = _fielder;

        // NextBase becomes the base the fielder is not standing on, so the chase heads toward the
        // other end; if it touches neither base, NextBase is left unchanged.
        if (_fielder.CurrentTouchingBase == firstBase)
        {
          _fielder.runDownCoverInfo.NextBase = nextBase;
        }
        else if (_fielder.CurrentTouchingBase == nextBase)
        {
          _fielder.runDownCoverInfo.NextBase = firstBase;
        }

        if (_fielder.CurrentAction == null || (_fielder.CurrentAction.ActionType != eActionType.ThrowBall &&
                                               _fielder.CurrentAction.ActionType != eActionType.CatchBall))
        {
          // If the tag can be made in finite time and its start time is at or before the current
          // play time, the tag starts right away. The TagRunner action is assigned either way, and
          // both ends of the rundown are then reassigned.
          var tagInfo = TagCalculator.ComputeTag(_fielder, runner, true);
          if (tagInfo != null && !float.IsPositiveInfinity(tagInfo.Time))
          {
            var time = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;
            if (tagInfo.StartTime <= time)
            {
              _fielder.TagRunner(tagInfo);
            }
          }

          CurrentAction = new TagRunner(_fielder, runner, CurrentAction_OnFinished);

          ReassignRundownPositions();
        }
      }
    }

    private void OnRunDownThrowPointReached(eBaseType fromBase, eBaseType targetBase)
    {
      // Only an AI-controlled chaser qualifies. It must hold the ball, be able to change action,
      // not already be throwing, and be heading to the base whose throw point was reached.
      if (_fielder.IsChasingInRundown && _fielder.HasBall && _fielder.StateCatchBallStatus.CanChangeAction &&
         !_fielder.IsThrowing && _fielder.runDownCoverInfo.NextBase == targetBase && _fielder.FielderController.UserIsAI)
      {
        var collection = ManagerSingleton<BallGameModel>.Instance.FielderCollection;

        var throwLocation = _fielder.runDownCoverInfo.NextBase.GetThrowLocation();

        _fielder.Throw.Set(eThrowType.RunDownAttempt, throwLocation);
        // Clearing NextBase means a repeat of this event for the same target no longer matches the
        // NextBase check, so the throw is issued once.
        _fielder.runDownCoverInfo.NextBase = eBaseType.ke_None;

        // When the throw ends, ReturnToRunDownCover frees the thrower's base and re-dispatches
        // rundown positions.
        CurrentAction = new ThrowBall(_fielder, throwLocation, eThrowType.RunDownAttempt, ReturnToRunDownCover);
      }
    }

    public void ReassignRundownPositions()
    {
      // Needs the full chain of fielder info, target runner and runner info; if any link is
      // missing the rundown is cancelled. Otherwise positions are assigned in both directions,
      // start to next and next to start, so each end of the runner's path gets covered.
      if (_fielder.runDownCoverInfo == null || _fielder.runDownCoverInfo.RunDownTarget == null || _fielder.runDownCoverInfo.RunDownTarget.runDownCoverInfo == null)
      {
        _fielder.CancelRundown();
      }
      else
      {
        var runDownTarget = _fielder.runDownCoverInfo.RunDownTarget;
        var firstBase = runDownTarget.runDownCoverInfo.StartBase;
        var nextBase = runDownTarget.runDownCoverInfo.NextBase;

        ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.AssignRundownPositions(firstBase, nextBase, runDownTarget);
        ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.AssignRundownPositions(nextBase, firstBase, runDownTarget);
      }
    }

    public void ReturnToRunDownCover()
    {
      // Pending throw state is cleared first so it does not carry into the next action.
      _fielder.Throw.Reset();

      if (_fielder.AssignedBase != eBaseType.ke_None)
      {
        var index = (int) _fielder.AssignedBase;

        // The base is released only if its DefendingFielder still has this fielder's position, so
        // a base another fielder has taken keeps its defender. Bases is indexed by the numeric
        // eBaseType value.
        if (ManagerSingleton<BallGameModel>.Instance.Bases[index].DefendingFielder != null &&
            ManagerSingleton<BallGameModel>.Instance.Bases[index].DefendingFielder.DefensivePosition == _fielder.DefensivePosition)
        {
          ManagerSingleton<BallGameModel>.Instance.Bases[index].DefendingFielder = null;
        }

        _fielder.AssignedBase = eBaseType.ke_None;
      }

      // While still in a rundown, the fielder idles and the dispatcher hands out fresh rundown
      // positions.
      if (_fielder.runDownCoverInfo != null)
      {
        _fielder.ForceIdle();
        ReassignRundownPositions();
      }
    }

    /// <summary>
    /// Callback run by CatchBall after this fielder gets the ball; it only acts while the fielder
    /// is part of a rundown.
    /// </summary>
    private void ChaseRunnerWhenCatchBall()
    {
      if (_fielder.runDownCoverInfo != null)
      {
        // When CheckForLeadForcedOutBeforeRundown returns true, the rundown is dropped instead of
        // chased.
        if (_fielder.FielderController.CheckForLeadForcedOutBeforeRundown())
        {
          _fielder.CancelRundown();
        }
        else
        {
          if (_fielder.runDownCoverInfo.RunDownTarget != null && _fielder.runDownCoverInfo.RunDownTarget.runDownCoverInfo != null)
          {
            var firstBase = _fielder.runDownCoverInfo.RunDownTarget.runDownCoverInfo.StartBase;
            var nextBase = _fielder.runDownCoverInfo.RunDownTarget.runDownCoverInfo.NextBase;

            var startBase = ManagerSingleton<BallGameModel>.Instance.Bases[(int)firstBase];
            var targetBase = ManagerSingleton<BallGameModel>.Instance.Bases[(int)nextBase];

            // Squared XZ distances keep the order of real distances without a square root.
            // NextBase becomes the base farther from the fielder. At distances 10 to the start and
            // 4 to the target (100 vs 16), NextBase is the start base; a tie picks the target
            // base.
            var fromStartBase = (startBase.GetXZPosition() - _fielder.GetXZPosition()).sqrMagnitude;
            var toTargetBase = (targetBase.GetXZPosition() - _fielder.GetXZPosition()).sqrMagnitude;

            if (fromStartBase > toTargetBase)
            {
              _fielder.runDownCoverInfo.NextBase = firstBase;
            }
            else
            {
              _fielder.runDownCoverInfo.NextBase = nextBase;
            }


            // An AI fielder throws at once when the runner is past the throw limit and NextBase is
            // the rundown's next base. Otherwise it chases with a TagRunner that has no finish
            // callback.
            if (_fielder.FielderController.UserIsAI && _fielder.runDownCoverInfo.RunDownTarget.HasCrossedRundownThrowLimit() &&
                _fielder.IsChasingInRundown && _fielder.HasBall && _fielder.StateCatchBallStatus.CanChangeAction && !_fielder.IsThrowing && _fielder.runDownCoverInfo.NextBase == nextBase)
            {
              OnRunDownThrowPointReached(firstBase, nextBase);
            }
            else
            {
              CurrentAction = new TagRunner(_fielder, _fielder.runDownCoverInfo.RunDownTarget, null);
            }
            
            ReassignRundownPositions();
          }
          else
          {
            _fielder.CancelRundown();
          }
        }
      }
    }

    private void AssignPlaybookActions(eDefensePosition bestCatcher)
    {
      // The best catcher gets a CatchBall action; every other fielder looks up its part in the
      // playbook for that catcher's position.
      if (bestCatcher == _fielder.DefensivePosition)
      {
        CurrentAction = new CatchBall(_fielder, CurrentAction_OnFinished, ChaseRunnerWhenCatchBall, OnBallCaughtActionByOther, false);
      }
      else
      {
        DoDefensivePlaybookPlay(bestCatcher);
      }
    }

    private void OnBallDead(eDeadBallType type)
    {
      // A dead ball ends whatever action this fielder is running.
      CurrentAction_OnFinished();
    }

    private void OnThrowBall(eDefensePosition throwingFielder, eThrowLocation throwLocation, eThrowType throwType)
    {
      // Only the fielder named as thrower reacts. Out, fast-out and rundown throws need the ball
      // in hand; pickoffs also need the ball and may not target home plate.
      if (_fielder.DefensivePosition == throwingFielder)
      {
        var shouldThrow = false;
        if (throwType == eThrowType.OutAttempt || throwType == eThrowType.FastOutAttempt || throwType == eThrowType.RunDownAttempt)
        {
          if (_fielder.HasBall)
          {
            shouldThrow = true;
          }
        }

        if (throwType == eThrowType.PickOff && throwLocation != eThrowLocation.ke_HomePlate && _fielder.HasBall)
        {
          shouldThrow = true;
        }

        
        // A throw to the base the fielder already touches is dropped, as is one while catching or
        // throwing; the pending Throw is then reset. Example: a first baseman on first asked to
        // pick off at first only gets a reset.
        if (shouldThrow && _fielder.CurrentTouchingBase.GetThrowLocation() != throwLocation && !_fielder.IsCatching && !_fielder.IsThrowing)
        {
          _fielder.Throw.Set(throwType, throwLocation);
          CurrentAction = new ThrowBall(_fielder, throwLocation, throwType, FinishThrow);
        }
        else
        {
          _fielder.Throw.Reset();
        }
      }
    }

    /// <summary>
    /// Ends a normal throw by clearing throw state and finishing the action. The assigned base is
    /// given up if the fielder has left it.
    /// </summary>
    private void FinishThrow()
    {
      _fielder.Throw.Reset();
      CurrentAction_OnFinished();

      if (_fielder.AssignedBase != eBaseType.ke_None)
      {
        if (!_fielder.IsTouchingLocation(_fielder.AssignedBase.GetThrowLocation()))
        {
          // The index is read before AssignedBase is cleared, since clearing would lose which base
          // to release.
          var index = (int) _fielder.AssignedBase;

          _fielder.AssignedBase = eBaseType.ke_None;

          if (ManagerSingleton<BallGameModel>.Instance.Bases[index].DefendingFielder != null &&
              ManagerSingleton<BallGameModel>.Instance.Bases[index].DefendingFielder.DefensivePosition ==
              _fielder.DefensivePosition)
          {
            ManagerSingleton<BallGameModel>.Instance.Bases[index].DefendingFielder = null;
          }
        }
      }

      // Runs even when no base was released, so each completed throw rechecks base coverage.
      ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.ForceCoverUncoveredBases();
    }

    /// <summary>
    /// Maps a pickoff location to the position that takes it: first and third map directly, and
    /// home or any other location gives ke_None.
    /// </summary>
    protected eDefensePosition GetClosestFielderForPickoff(eThrowLocation throwLocation)
    {
      switch (throwLocation)
      {
        case eThrowLocation.ke_FirstBase:
          return eDefensePosition.ke_FirstBase;
        case eThrowLocation.ke_SecondBase:
          // Second base goes to whichever of the second baseman and shortstop is nearer Bases[1]
          // on the XZ plane, with ties going to the second baseman. Both must be in
          // FielderCollection, since the list is read at indices 0 and 1.
          var fielderList = ManagerSingleton<BallGameModel>.Instance.FielderCollection.FindAll(x => x.DefensivePosition == eDefensePosition.ke_SecondBase || x.DefensivePosition == eDefensePosition.ke_Shortstop);
          Fielder secondBaseman = null;
          Fielder shortStop = null;
          var secondBase = ManagerSingleton<BallGameModel>.Instance.Bases[1];

          if (fielderList[0].DefensivePosition == eDefensePosition.ke_SecondBase)
          {
            secondBaseman = fielderList[0];
            shortStop = fielderList[1];
          }
          else
          {
            secondBaseman = fielderList[1];
            shortStop = fielderList[0];
          }

          var secondBaseManDistance = Vector2.Distance(secondBase.GetXZPosition(), secondBaseman.GetXZPosition());
          var shortStopDistance = Vector2.Distance(secondBase.GetXZPosition(), shortStop.GetXZPosition());

          if (secondBaseManDistance <= shortStopDistance)
          {
            return eDefensePosition.ke_SecondBase;
          }

          return eDefensePosition.ke_Shortstop;
        case eThrowLocation.ke_ThirdBase:
          return eDefensePosition.ke_ThirdBase;
      }
      
      return eDefensePosition.ke_None;
    }

    private void OnBallThrownAttempt(Fielder thrower, Fielder receiver, eThrowType throwType, bool willBeReceived, float catchTime)
    {
      BallThrownAttempt(thrower, receiver, catchTime, throwType);
    }

    public void OnOverthrow(eThrowLocation location, Vector3 position)
    {
      // Only the model's current best catcher reacts, with a CatchBall that has forceChase set;
      // with no best catcher nothing happens.
      if (ManagerSingleton<BallGameModel>.Instance.BestCatcher != null)
      {
        if (ManagerSingleton<BallGameModel>.Instance.BestCatcher.DefensivePosition == _fielder.DefensivePosition)
        {
          CurrentAction = new CatchBall(_fielder, CurrentAction_OnFinished, ChaseRunnerWhenCatchBall, OnBallCaughtActionByOther, true);
        }
      }
    }

    public void OnThrownBallMissedTarget()
    {
      if (ManagerSingleton<BallGameModel>.Instance.BestCatcher != null)
      {
        if (ManagerSingleton<BallGameModel>.Instance.BestCatcher.DefensivePosition == _fielder.DefensivePosition)
        {
          // If the best catcher is running a CatchBall, a missed throw makes it treat the ball as
          // caught; any other action is left alone.
          var action = CurrentAction as CatchBall;
          if (action != null)
          {
            action.ForceBallCaught();
          }
        }
      }
    }

    private void DoDefensivePlaybookPlay(eDefensePosition playLocation)
    {
      // The play is chosen by the fielding play's position, the runners on base and the ball's
      // landing side, and this fielder's own entry supplies its actions.
      var runnerOnBase = ManagerSingleton<BallGameModel>.Instance.RunnerDispatcher.GetRunnersOnBase();
      var playLocationContext = DefensivePlaybookContext.FromDefensePositon(playLocation);

      var playCollection = ManagerSingleton<BallGameModel>.Instance.DefensivePlaybookContext.PlaybookCollection;
      var play = playCollection.Get(playLocationContext, runnerOnBase, ManagerSingleton<BallGameModel>.Instance.Baseball.LandingSide);

      if (play != null)
      {
        var fielderLocation = DefensivePlaybookContext.FromDefensePositon(_fielder.DefensivePosition);
        var playActionCollection = play.Fielders.Find(x => x.FielderPosition == fielderLocation).FielderActions;
        var fielderActions = new List<FielderAction>();

        // On an extreme foul the play is found but nothing is assigned, so the fielder keeps its
        // current action.
        if (!ManagerSingleton<BallGameModel>.Instance.IsExtremeFoul)
        {
          playActionCollection.Actions.ForEach(pba =>
          {
            fielderActions.Add(ToFielderRoleAction(_fielder, playLocation, pba));
          });

          // All playbook actions are converted but only the first becomes CurrentAction. It gets
          // the play location and finish callback here because most converted actions are built
          // without one.
          if (fielderActions.Count > 0)
          {
            CurrentAction = fielderActions[0];
            CurrentAction.PlayLocation = playLocation;
            CurrentAction.SetOnFinishedCallback(CurrentAction_OnFinished);
          }
          else
          {
            CurrentAction_OnFinished();
          }
        }
      }
      else
      {
        CurrentAction_OnFinished();
      }
    }

    /// <summary>
    /// Turns one playbook entry into an action; an action type the switch does not handle yields
    /// null.
    /// </summary>
    private FielderAction ToFielderRoleAction(Fielder fielder, eDefensePosition playLocation, PlaybookAction playbookAction)
    {
      FielderAction fielderAction = null;
      switch (playbookAction.ActionType)
      {
        case ActionTypes.MoveTo:
          FielderAction moveTo = null;
          if (playbookAction.IsUsingBaseToMove)
          {
            moveTo = new FielderAction(fielder, playbookAction.BaseToMove, (Action)null);
          }
          else
          {
            moveTo = new FielderAction(fielder, playbookAction.MoveTarget, fielder.GetFieldingSpeed(false), (Action)null);
          }

          fielderAction = moveTo;
          break;
        case ActionTypes.Cover:
          var cover = new Cover(fielder, playbookAction.CoverLocation, playbookAction.CoverDistance, null);
          fielderAction = cover;
          break;
        case ActionTypes.Cutoff:
          var cutOff = new Cutoff(fielder, playbookAction.CutoffBase, playbookAction.CutoffDistance);
          fielderAction = cutOff;
          break;
        case ActionTypes.Support:
          var support = new Support(fielder, playbookAction.FielderToSupport, playbookAction.DistanceFromSupport, CurrentAction_OnFinished, ChaseRunnerWhenCatchBall, OnBallCaughtActionByOther);
          fielderAction = support;
          break;
      }
      
      return fielderAction;
    }

    private void ReturnToDugout()
    {
      // Walk speed is random between 4 and the fielding speed, then overridden. A pitcher above
      // ground level gets 5 and is blended down to y = 0, and anyone holding the ball gets 7,
      // which wins over both.
      var speed = UnityEngine.Random.Range(4f, _fielder.GetFieldingSpeed(false));

      if (_fielder.IsPitcher())
      {
        if (_fielder.GetPosition().y > 0.001f)
        {
          _fielder.BlendYToZero = true;
          speed = 5f;
        }
      }

      if (_fielder.HasBall)
      {
        speed = 7f;
      }

      // The dugout is picked by the defending side at the moment the delay fires.
      var dugout = ManagerSingleton<BallGameModel>.Instance.Dugouts[ManagerSingleton<BallGameModel>.Instance.GetDefenseSide()];

      CurrentAction = new FielderAction(_fielder, dugout, speed, ReturnToDugoutAction_OnFinished);
    }

    private void OnBetweenHalfInningStarted()
    {
      // Ends the current action and schedules ReturnToDugout after a random wait up to
      // ReturnToDugoutDelayMax; Execute runs it when the wait expires.
      CurrentAction_OnFinished();
      _delay = UnityEngine.Random.Range(0f, _fielder.FielderConstants.ReturnToDugoutDelayMax);
      _delay_action = ReturnToDugout;
    }

    protected void ReturnToDugoutAction_OnFinished()
    {
      // On reaching the dugout the fielder is left with no action and moved 100 units below its
      // current height, with x and z kept.
      CurrentAction = null;
      _fielder.SetPosition(new Vector3(_fielder.GetPosition().x, _fielder.GetPosition().y - 100f, _fielder.GetPosition().z));
    }

    protected virtual void BallThrownAttempt(Fielder thrower, Fielder receiver, float ballTravelTime, eThrowType throwType)
    {
      // A null receiver is ignored.
      if (receiver != null)
      {
        if (receiver.DefensivePosition == _fielder.DefensivePosition)
        {
          // The receiver clears the focused fielder and builds a standing catch at its own
          // position, with CatchTime set to the ball's travel time. The CatchBall action and the
          // state machine's catch check then read it.
          ManagerSingleton<BallGameModel>.Instance.DispatchFocusedFielderChanged(null);

          var catchInfo = new CatchInfo();
          catchInfo.CatchPosition = _fielder.GetPosition();
          catchInfo.TimeAtRunToPosition = 0;
          catchInfo.DistanceToBall = _fielder.FielderConstants.GetCatchRadius(eCatchType.Standing);
          catchInfo.CatchHeight = _fielder.GetCatchHeight(catchInfo.CatchPosition.y);
          catchInfo.CatchType = _fielder.FielderConstants.GetCatchType(catchInfo.DistanceToBall, catchInfo.CatchHeight, false);
          catchInfo.ThrowType = throwType;
          catchInfo.CatchAnimationTime = _fielder.FielderConstants.GetCatchAnimationDelay(catchInfo.CatchType, 0);
          catchInfo.CatchTime = ballTravelTime;
          catchInfo.RunningCatch = false;
          catchInfo.OverTheFence = false;

          _fielder.Catch = catchInfo;

          CurrentAction = new CatchBall(_fielder, CurrentAction_OnFinished, ChaseRunnerWhenCatchBall, OnBallCaughtActionByOther, false);
        }
        else
        {
          // A non-receiver that is covering retargets its Cover to the receiver's position.
          var covering = CurrentAction as Cover;
          if (covering != null)
          {
            covering.PlayLocation = receiver.DefensivePosition;
          }
        }
      }
    }

    private void OnDefendBase(eDefensePosition fielder, eBaseType baseType)
    {
      if (fielder == _fielder.DefensivePosition)
      {
        // A fielder told to defend a base heads there unless it is in the middle of a catch.
        if (CurrentAction == null || CurrentAction.ActionType != eActionType.CatchBall)
        {
          CurrentAction = new FielderAction(_fielder, baseType.GetThrowLocation(), CurrentAction_OnFinished);
        }
      }
    }

    private void OnFocusedFielderChanged(Fielder nextFielder)
    {
      DoFocusedFielderChanged(nextFielder);
    }

    protected void DoPickOffIntent(eThrowLocation loc)
    {
      // Fielders whose position does not map to a base ignore a pickoff intent.
      if (!_fielder.DefensivePosition.GetThrowLocation().IsBase())
      {
        return;
      }
  
      // Of the second baseman and shortstop, only the one GetClosestFielderForPickoff picks heads
      // to second base; other basemen go to their own base.
      if (_fielder.DefensivePosition == eDefensePosition.ke_SecondBase || _fielder.DefensivePosition == eDefensePosition.ke_Shortstop)
      {
        var result = GetClosestFielderForPickoff(_fielder.DefensivePosition.GetThrowLocation());
  
        if (_fielder.DefensivePosition == result)
        {
          CurrentAction = new FielderAction(_fielder, eThrowLocation.ke_SecondBase, CurrentAction_OnFinished);
        }
      }
      else
      {
        CurrentAction = new FielderAction(_fielder, _fielder.DefensivePosition.GetThrowLocation(), CurrentAction_OnFinished);
      }
    }

    protected void DoFocusedFielderChanged(Fielder nextFielder)
    {
      // Acts only in fielding mode. A newly focused fielder with no ball that is not already
      // catching starts a CatchBall. Then each role receiving the event calls CoverUncoveredBases.
      if (ManagerSingleton<BallGameModel>.Instance.FieldingMode)
      {
        if (nextFielder != null && _fielder.DefensivePosition == nextFielder.DefensivePosition && !_fielder.HasBall)
        {
          if (_fielder.CurrentAction == null || _fielder.CurrentAction.ActionType != eActionType.CatchBall)
          {
            CurrentAction = new CatchBall(_fielder, CurrentAction_OnFinished, ChaseRunnerWhenCatchBall, OnBallCaughtActionByOther, false);
          }
        }

        ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.CoverUncoveredBases();
      }
    }
  }
}
