/*
 * Selects the fielder's current state by testing conditions on the Fielder's flags and current
 * action, then entering the matching FielderState class. Execute first drains queued events from
 * the Sellaria_EventReceiver, then runs the base StateMachine. The base calls
 * CheckAndExecuteTransition with an eTransitions id, and each id maps to a check method plus a
 * Transition call that enters the state. Network observers skip all of this.
 */
using System;
using UnityEngine;

namespace Game
{
  /// <summary>
  /// Unity requires the event receiver and Fielder components on the same object, which Awake
  /// fetches with GetComponent.
  /// </summary>
  [RequireComponent(typeof(Sellaria_EventReceiver), typeof(Fielder))]
  public class FielderStateMachine : StateMachine
  {
    #region Events

    /// <summary>
    /// Transition ids are single bit flags; CheckAndExecuteTransition matches one value at a time.
    /// </summary>
    public enum eTransitions
    {
      Run = 1 << 0,
      CatchBall = 1 << 1,
      Tag = 1 << 4,
      ThrowBall = 1 << 5,
      Pitch = 1 << 6,
      Idle = 1 << 7,
      PickOff = 1 << 8,
      PitchSet = 1 << 9
    }

    #endregion

    #region Variables

    private Sellaria_EventReceiver _eventReceiver;
    private Fielder _fielder;

    #endregion

    private Baseball Baseball
    {
      get { return ManagerSingleton<BallGameModel>.Instance.Baseball; }
    }

    public Fielder Fielder
    {
      get { return _fielder; }
    }

    #region Unity Callbacks

    protected override void Awake()
    {		
      _eventReceiver = GetComponent<Sellaria_EventReceiver>();
      _fielder = GetComponent<Fielder>();
			
      base.Awake();
    }

    public override void Execute(float deltaTime)
    {
      if (Fielder.IsNetworkObserver)
      {
        return;
      }
			
      // Events are received before the base update so checks such as CheckPitch see events queued
      // since the previous frame.
      _eventReceiver.ReceiveEvents();
      base.Execute(deltaTime);
    }

    #endregion
		
    protected override void CreateTransitions()
    {
    }

    /// <summary>
    /// An id without a case returns false and leaves the state unchanged.
    /// </summary>
    public override bool CheckAndExecuteTransition(int au16_TransitionID)
    {
      switch (au16_TransitionID)
      {
        case (int)eTransitions.Idle:
          return CheckAndExecuteTransition_Idle();
        case (int)eTransitions.ThrowBall:
          return CheckAndExecuteTransition_ThrowBall();
        case (int)eTransitions.PitchSet:
          return CheckAndExecuteTransition_PitchSet();
        case (int)eTransitions.Pitch:
          return CheckAndExecuteTransition_Pitch();
        case (int)eTransitions.Tag:
          return CheckAndExecuteTransition_Tag();
        case (int)eTransitions.Run:
          return CheckAndExecuteTransition_Run();
        case (int)eTransitions.CatchBall:
          return CheckAndExecuteTransition_CatchBall();
        case (int)eTransitions.PickOff:
          return CheckAndExecuteTransition_PickOff();
      }
			
      return false;
    }
		
    public bool CheckIdle()
    {
      // Idle needs a ball, the game in Play state and no current action.
      return Baseball != null && ManagerSingleton<BallGameModel>.Instance.State == eBallGameState.Play && Fielder.CurrentAction == null;
    }

    public bool CheckAndExecuteTransition_Idle()
    {
      if (CheckIdle())
      {
        return Transition<FielderStateIdle>((int)eTransitions.Idle);
      }
			
      return false;
    }

    public bool CheckThrowBall()
    {
      // A throw state needs a throw target, fielding mode unless the throw is a pickoff, no catch
      // in progress, and a current action of type ThrowBall.
      var canThrow = _fielder.ThrowingToLocation && 
                     (ManagerSingleton<BallGameModel>.Instance.FieldingMode || _fielder.Throw.Type == eThrowType.PickOff) && 
                     (!Fielder.IsCatching && Fielder.CurrentAction != null) && 
                     Fielder.CurrentAction.ActionType == eActionType.ThrowBall;

      return canThrow;
    }

    public bool CheckAndExecuteTransition_ThrowBall()
    {
      if (CheckThrowBall())
      {
        return Transition<FielderStateThrowBall>((int)eTransitions.ThrowBall);
      }
			
      return false;
    }

    public bool CheckPitch()
    {
      // True only if a Pitch event was read by this frame's ReceiveEvents.
      var pitching = _eventReceiver.CheckEvent(FielderEventList.eEvents.Pitch);
      return pitching;
    }

    public bool CheckAndExecuteTransition_Pitch()
    {
      if (CheckPitch())
      {
        return Transition<FielderStatePitch>((int)eTransitions.PitchSet);
      }
			
      return false;
    }

    public bool CheckPitchSet()
    {
      return _fielder.IsPitching;
    }
		
    public bool CheckAndExecuteTransition_PitchSet()
    {
      if (CheckPitchSet())
      {
        return Transition<FielderStatePitcherSet>((int)eTransitions.PitchSet);
      }
			
      return false;
    }

    public bool CheckTag()
    {
      return Fielder.IsTagging;
    }

    public bool CheckAndExecuteTransition_Tag()
    {
      if (CheckTag())
      {
        return Transition<FielderStateTag>((int)eTransitions.Tag);
      }
			
      return false;
    }

    public bool CheckRun()
    {
      // Running applies while moving if the fielder is focused, or if it is in a moving action
      // with both throw and catch finished.
      return Fielder.IsMoving && (Fielder.IsFocused || (Fielder.IsInMovingAction && Fielder.IsThrowingComplete && Fielder.IsCatchingComplete));
    }

    public bool CheckAndExecuteTransition_Run()
    {
      if (CheckRun())
      {
        return Transition<FielderStateRun>((int)eTransitions.Run);
      }
			
      return false;
    }

    public bool CheckCatchBall()
    {
      // Catch state starts only once CatchStarted is set on a catch plan with a real type, the
      // fielder does not hold the ball yet, and its action is CatchBall or Support.
      if (Fielder.Catch != null && Fielder.Catch.CatchType != eCatchType.None)
      {
        if (!Fielder.HasBall)
        {
          if (Fielder.CurrentAction != null)
          {
            if (Fielder.CurrentAction.ActionType == eActionType.CatchBall || Fielder.CurrentAction.ActionType == eActionType.Support)
            {
              return _fielder.Catch.CatchStarted;
            }
          }
        }
      }

      return false;
    }
		
    public bool CheckAndExecuteTransition_CatchBall()
    {
      if (CheckCatchBall())
      {
        return Transition<FielderStateCatchBall>((int)eTransitions.CatchBall);
      }
			
      return false;
    }

    /// <summary>
    /// Always false, so the pickoff transition is not taken through this method.
    /// </summary>
    public bool CheckAndExecuteTransition_PickOff()
    {
      return false;
    }
  }
}
