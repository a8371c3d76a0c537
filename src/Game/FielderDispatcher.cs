/*
 * Coordinates the defensive fielders of a ball game. It subscribes to game-model events and reacts
 * to them: it teleports fielders to default or shifted positions, walks them to the dugout, tracks
 * which fielder has the user's focus, detects fly and force outs when the ball is caught, and
 * assigns base coverage and rundown roles. The shared state is the fielder collection and the
 * default-position transforms, both indexed by (int)eDefensePosition, plus a per-play catch-error
 * count. Call order is construct, then Init, then Dispose, which removes every handler the
 * constructor or OnPlayReset added to the model and camera singletons.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GameFramework;

namespace Game
{
  public class FielderDispatcher : System.IDisposable
  {
    #region Constants
    /// <summary>
    /// Extra height added to the pitcher's y above the reference height of default position 0
    /// whenever the camera is not in fielding mode.
    /// </summary>
    private const float kPitcherFloatingHeightMeter = 0.26f;
    private const float kDistanceAwayFromFence = 2.0f;
    private const float kScriptedEventToFieldDelay = 1.5f;
    /// <summary>
    /// Scales a random float to give each fielder a staggered start delay when walking to the
    /// bench, so they don't all leave at once.
    /// </summary>
    private const float kScriptedEventToBenchDelay = 0.5f;
    private const int kActionStartIndex_CoveringLocation = 2;
    private const int kActionStartIndex_CatchingBall = 0;
    private const int kActionStartIndex_Other = 1;
    /// <summary>
    /// With a value of 1, CatchErrorAllowed is true only until the first failed catch of a play;
    /// OnPlayReset restores it.
    /// </summary>
    private const int kMaxErrorCount = 1;
    #endregion
    
    #region Construction
    /// <summary>
    /// Stores its collaborators and enables focus switching. It subscribes to four model events
    /// whatever the network role, and to the game-flow events only when this client is not a
    /// network observer. Dispose must be called, because the singletons keep references to these
    /// handlers.
    /// </summary>
    public FielderDispatcher(IExecute executer,
                             FielderCollection fielders,
                             Transform[] defaultFielderPositions)
    {
      _fielders = fielders;
      _defaultFielderPositions = defaultFielderPositions;
      _catchErrorCount = 0;
      _executer = executer;
      AllowFielderSwitching = true;

      ManagerSingleton<BallGameModel>.Instance.OnPlayReset += OnPlayReset;
      ManagerSingleton<BallGameModel>.Instance.OnRestoreInProgressGame += OnRestoreInProgressGame;
      ManagerSingleton<BallGameModel>.Instance.OnCatchFailed += OnCatchFailed;
      ManagerSingleton<BallGameModel>.Instance.OnBatterSubstitution += OnBatterSubstitution;

      // Observers skip the game-flow handlers at construction; in online games OnPlayReset
      // re-evaluates the role each play and registers or unregisters as needed.
      if (!IsNetworkObserver)
      {
        RegisterDelegates();
      }
    }
    #endregion
    
    #region Fields
    /// <summary>
    /// Backing field; write it only through the FocusedFielder setter so the change event and the
    /// switching gate are respected.
    /// </summary>
    private Fielder _focusedFielder;
    
    /// <summary>
    /// Indexed by (int)eDefensePosition; loops over it run from 0 to ke_Count.
    /// </summary>
    private FielderCollection _fielders;
    /// <summary>
    /// Same indexing as the fielders; the height of entry 0 also serves as the ground reference for
    /// the pitcher's elevation.
    /// </summary>
    private Transform[] _defaultFielderPositions;
    /// <summary>
    /// Incremented on every failed catch and reset to zero at each play reset.
    /// </summary>
    private int _catchErrorCount;
    private IExecute _executer = null;

    /// <summary>
    /// Makes RegisterDelegates and UnregisterDelegates idempotent, so repeated per-play calls never
    /// add or remove a handler twice.
    /// </summary>
    private bool _isRegistered = false;
    #endregion
    
    #region Properties
    
    /// <summary>
    /// Read live from the model on every access, so the answer can change between plays in an
    /// online game.
    /// </summary>
    public bool IsNetworkObserver { get { return ManagerSingleton<BallGameModel>.Instance.IsNetworkObserver; } }

    public float UserControlReactionDelay { get; set; }

    /// <summary>
    /// While false, every assignment to FocusedFielder is ignored, including clearing it to null.
    /// ScriptedEventToBench turns it off and OnPlayReset turns it back on.
    /// </summary>
    public bool AllowFielderSwitching { get; set; }
    public Fielder FocusedFielder 
    {
      get { return _focusedFielder; }
      // Assigns only when the value differs and the model's dispatcher allows switching, then
      // broadcasts the new fielder (possibly null) through DispatchFocusedFielderChanged.
      private set
      {
        if (_focusedFielder != value &&
          ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.AllowFielderSwitching)
        {
          _focusedFielder = value;
          ManagerSingleton<BallGameModel>.Instance.DispatchFocusedFielderChanged( _focusedFielder );
        }
      }
    }

    public bool ThrewToCutoff { get; set; }
    /// <summary>
    /// Reset to ke_None at the end of every play reset.
    /// </summary>
    public eThrowLocation CutoffThrowLocation { get; set; }

    /// <summary>
    /// Goes through the setter, so it has no effect while AllowFielderSwitching is false.
    /// </summary>
    public void ClearFocusedFielder()
    {
      FocusedFielder = null;
    }
    
    /// <summary>
    /// Example: the count is 0 at the start of a play, so this returns true; after one
    /// OnCatchFailed the count is 1, which is not below 1, so it returns false until the next
    /// reset.
    /// </summary>
    public bool CatchErrorAllowed
    {
      get
      {
        return _catchErrorCount < kMaxErrorCount;
      }
    }
    
    /// <summary>
    /// Returns the baseball instance.
    /// </summary>
    private Baseball Baseball
    {
      get { return ManagerSingleton<BallGameModel>.Instance.Baseball; }
    }
    
    /// <summary>
    /// Returns the bases instance.
    /// </summary>
    private Base[] Bases
    {
      get { return ManagerSingleton<BallGameModel>.Instance.Bases; }
    }
    #endregion
        
    #region Methods
    /// <summary>
    /// Removes the four always-on model handlers only if the model singleton still exists, then
    /// drops the conditional ones through UnregisterDelegates, which checks each singleton itself.
    /// </summary>
    public void Dispose()
    {
      if( ManagerSingleton<BallGameModel>.IsValid() )
      {
        ManagerSingleton<BallGameModel>.Instance.OnPlayReset -= OnPlayReset;
        ManagerSingleton<BallGameModel>.Instance.OnRestoreInProgressGame -= OnRestoreInProgressGame;
        ManagerSingleton<BallGameModel>.Instance.OnCatchFailed -= OnCatchFailed;
        ManagerSingleton<BallGameModel>.Instance.OnBatterSubstitution -= OnBatterSubstitution;
      }

      UnregisterDelegates();
    }

    /// <summary>
    /// Resets every slot from 0 to ke_Count - 1, so the collection must hold a fielder for each
    /// defensive position.
    /// </summary>
    public void Init()
    {
      //By default all fielders are idle.
      for (int i = 0; i < (int)eDefensePosition.ke_Count; ++i)
      {
        _fielders[i].Reset();
      }
    }
    
    /// <summary>
    /// This method creates an event mapping between the ball game state machine and
    /// the calls from dispatchers.
    /// </summary>
    private void RegisterDelegates()
    {
      // Already subscribed; adding again would make each event call its handler twice.
      if( _isRegistered )
        return;
      _isRegistered = true;

      ManagerSingleton<BallGameModel>.Instance.OnOutroStarted += OnOutroStarted;
      ManagerSingleton<BallGameModel>.Instance.OnBetweenHalfInningStarted += OnBetweenHalfInningStarted;
      ManagerSingleton<BallGameModel>.Instance.OnBallDead += OnBallDead;
      ManagerSingleton<CameraManager>.Instance.OnCameraModeChanged += OnCameraModeChanged;
      ManagerSingleton<BallGameModel>.Instance.OnRunDownStarted += OnRunDownStarted;
    }
    
    
    /// <summary>
    /// Unregister all state event from dispatcher.
    /// </summary>
    private void UnregisterDelegates()
    {
      // Nothing to remove if the handlers were never added or were already removed.
      if( !_isRegistered )
        return;
      _isRegistered = false;
      
      // Each manager is checked on its own, so unsubscribing never touches a singleton that
      // IsValid reports as gone.
      if( ManagerSingleton<CameraManager>.IsValid() )
        ManagerSingleton<CameraManager>.Instance.OnCameraModeChanged -= OnCameraModeChanged;
      
      if( ManagerSingleton<BallGameModel>.IsValid() )
      {
        ManagerSingleton<BallGameModel>.Instance.OnRunDownStarted -= OnRunDownStarted;
        ManagerSingleton<BallGameModel>.Instance.OnBallDead -= OnBallDead;
        ManagerSingleton<BallGameModel>.Instance.OnBetweenHalfInningStarted -= OnBetweenHalfInningStarted;
        ManagerSingleton<BallGameModel>.Instance.OnOutroStarted -= OnOutroStarted;
      }
    }
    
    /// <summary>
    /// Forward task execution.
    /// </summary>
    /// <param name="task"></param>
    /// <param name="deltaTime"></param>
    /// <returns></returns>
    private GameFramework.Task UpdateTask(GameFramework.Task task,  float deltaTime)
    {
      if (task != null)
      {
        GameFramework.Task.Status status = task.Execute(deltaTime);
        if (status == GameFramework.Task.Status.Succeeded)
          task = null;
      }
      
      return task;
    }
    
    /// <summary>
    /// Moves user focus to the fielder best placed to catch the current trajectory. It does nothing
    /// while the ball has no trajectory, and it dereferences FocusedFielder, so a fielder must
    /// already be focused. Distance catches are computed over the whole collection, but only the
    /// other fielders are candidates.
    /// </summary>
    public void SwitchFocusedFielder()
    {
      if ( Baseball.Trajectory != null )
      {
        // Captured before the switch so the dispatched event can report both the old and the new
        // position.
        eDefensePosition originallyFocusedFielder = FocusedFielder.DefensivePosition;

        List<Fielder> fielders = ManagerSingleton<BallGameModel>.Instance.FielderCollection.GetOtherFielders( FocusedFielder );

        // Compute the distance catches on the selected list of fielders.
        // Based on a distance between 0 and 1. 1 being the maximum distance that a fielder could reach in the time alloted.
        // 0 being when the fielder doesn't have the time to reach to the ball.
        CatchCalculator.ComputeDistanceCatches( ManagerSingleton<BallGameModel>.Instance.FielderCollection, ManagerSingleton<BallGameModel>.Instance.Baseball, eFielderDispatchType.ManualSwap );

        // Null when no other fielder qualifies; focus then stays where it was.
        Fielder fielder = CatchCalculator.SelectBestFielderCatch( fielders );
        if ( fielder != null )
        {
          // Halts the outgoing fielder so he doesn't keep running once he loses control.
          FocusedFielder.MovingSpeed = 0.0f;
          FocusedFielder = fielder;
          ManagerSingleton<BallGameModel>.Instance.PlayLocation = fielder.DefensivePosition;

          ManagerSingleton<BallGameModel>.Instance.DispatchFielderSwitched( fielder.DefensivePosition, originallyFocusedFielder );
        }
      }
    }

    private bool BallHitAndNotCaught
    {
      get { return this.Baseball.IsHit && this.Baseball.CatchCount == 0; }
    }
    /// <summary>
    /// If the current fielder was covering a rundown, he first returns to his rundown cover role,
    /// so losing focus doesn't leave that cover spot empty.
    /// </summary>
    public void SetFocussedFielder(Fielder newFocusFielder)
    {
      Fielder oldFielder = null;
      if (FocusedFielder != null && FocusedFielder.IsCoveringRunDown)
      {
        oldFielder = _focusedFielder;
        oldFielder.FielderRole.ReturnToRunDownCover();
      }

      FocusedFielder = newFocusFielder;
    }

    /// <summary>
    /// Finds the fielder, other than the thrower, who is nearest to the target base, considering
    /// only fielders within CoverExitRadius of it. Squared distances avoid a square root. Example:
    /// with a radius of 3 the limit is 9, so a fielder 2.5 away (6.25) qualifies and one 3.2 away
    /// (10.24) does not. Returns null when nobody is in range.
    /// </summary>
    public static Fielder GetClosestFielderToABaseForThrow(Fielder throwingFielder, eBaseType baseThrownTo)
    {
      // only consider the fielders who can reach the base
      float coverExitRadiusSquare = ManagerSingleton<BallGameModel>.Instance.FielderConstants.CoverExitRadius * 
        ManagerSingleton<BallGameModel>.Instance.FielderConstants.CoverExitRadius;
      List<Fielder> availableFielders = new List<Fielder>();
      foreach (Fielder fielder in ManagerSingleton<BallGameModel>.Instance.FielderCollection)
      {
        if (fielder.DefensivePosition != throwingFielder.DefensivePosition)
        {
          // Distance is measured in the XZ plane, so height is ignored.
          Vector2 distanceToBaseVector = fielder.GetXZPosition() - ManagerSingleton<BallGameModel>.Instance.Bases[(int)baseThrownTo].GetXZPosition();
          if (distanceToBaseVector.sqrMagnitude <= coverExitRadiusSquare)
          {
            availableFielders.Add(fielder);
          }
        }
      }
      
      // The method is static, so the nearest-fielder search goes through the model's dispatcher
      // instance.
      Fielder bestFielder = ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.GetClosestFielderToBase(availableFielders, baseThrownTo);
      return bestFielder;
    }
    
    /// <summary>
    /// When a fielder has taken a base that was called by the runner he's detected to touch
    /// that base and will stop to force him out
    /// </summary> <param name="fielder"></param>
    public void OnFielderTouchedCoveredBase( Fielder fielder )
    {
      // A force out is processed only when the fielder holds the ball, the ball is live and the
      // half-inning isn't already over.
      if (fielder.HasBall && !ManagerSingleton<BallGameModel>.Instance.IsBallDead &&
        !ManagerSingleton<BallGameModel>.Instance.IsHalfInningOver())
      {
        ProcessForcedOut(fielder.CurrentTouchingBase);
      }
    }
    
    private bool IsFielderHoldingTheBallOrCatching( Fielder fielder )
    {
      // Null gives false; otherwise the fielder must hold the ball or be performing a CatchBall
      // action.
      return fielder != null && ( fielder.HasBall || ( fielder.CurrentAction != null && 
        fielder.CurrentAction.ActionType == eActionType.CatchBall ) );
    }

    /// <summary>
    /// Takes the nearest fielder to each end of the rundown from the whole collection and reports
    /// ready if either of them holds the ball or is catching it. The start base is checked first.
    /// </summary>
    public bool AreFieldersReadyForRunDown( eBaseType startBase, eBaseType nextBase )
    {
      FielderDispatcher fielderDispatcher = ManagerSingleton<BallGameModel>.Instance.FielderDispatcher;
      List<Fielder> availableFielders = ManagerSingleton<BallGameModel>.Instance.FielderCollection.ToList();
      Fielder closestToStartBase = fielderDispatcher.GetClosestFielderToBase( availableFielders, startBase );
      if ( IsFielderHoldingTheBallOrCatching( closestToStartBase ) ) return true;
      Fielder closestToNextBase = fielderDispatcher.GetClosestFielderToBase( availableFielders, nextBase );
      if ( IsFielderHoldingTheBallOrCatching( closestToNextBase ) ) return true;
      return false;
    }
    
    /// <summary>
    /// A cutoff counts as covered if any fielder has IsCutoff set. A base counts as covered if that
    /// base has a DefendingFielder. Every other location gives false.
    /// </summary>
    public bool IsLocationCovered( eThrowLocation locationType )
    {
      if ( locationType == eThrowLocation.ke_Cutoff )
      {
        Fielder fielder = ManagerSingleton<BallGameModel>.Instance.FielderCollection.Find( f => f.IsCutoff.Equals(true) );
        return (fielder != null);
      }
      if ( locationType.IsBase() )
      {
        eBaseType baseType = locationType.GetBase();
        Fielder fielder = ManagerSingleton<BallGameModel>.Instance.Bases[(int)baseType].DefendingFielder;
        return (fielder != null);
      }

      return false;
    }
    
    private Fielder GetFielder( eDefensePosition position )
    {
      // Direct array index by enum value; the collection must hold an entry for the position.
      return _fielders[(int)position];
    }
    
    /// <summary>
    /// Dispatch the event of a ball being caught to the corresponding fielders because the fielders déciding is not the part of their work.
    /// </summary>
    /// <param name="fielder"></param>
    /// <param name="catchInfo"></param>
    public void OnBallCaught( Fielder fielder, CatchInfo catchInfo )
    {
      // In fielding mode the fielder who made the catch takes focus (subject to the switching
      // gate); out detection runs only when a throw could follow.
      if ( ManagerSingleton<BallGameModel>.Instance.FieldingMode )
      {
        FocusedFielder = fielder;
      }
      if (ThrowIsPossible())
        DetectOutsOnBallCaught();
    }

    /// <summary>
    /// False whenever the ball owner's current throw is a pickoff. Otherwise true after a hit,
    /// during a pickoff play, or during a steal once the pitch was caught. Example: steal attempt,
    /// pitch caught, no pickoff throw gives true.
    /// </summary>
    public bool ThrowIsPossible()
    {
      BallGameModel model = ManagerSingleton<BallGameModel>.Instance;
      Fielder owner = model.Baseball.Owner;
      bool isOwnersThrowPickOff = owner != null && owner.Throw != null && owner.Throw.Type == eThrowType.PickOff;
      return ( !isOwnersThrowPickOff && ( model.WasBallHit || model.DuringPickOffPlay || ( model.StealAttemptOngoing && model.WasPitchCaught ) ) );
    }
    
    private void DetectOutsOnBallCaught() 
    { 
      bool fieldingMode = ManagerSingleton<BallGameModel>.Instance.FieldingMode;
      if ((fieldingMode == true) && !ManagerSingleton<BallGameModel>.Instance.IsBallDead)
      {
        // The ball owner is dereferenced at once, so a caught ball must have an owner here.
        Fielder fielder = this.Baseball.Owner;
        eBaseType currentBase = fielder.CurrentTouchingBase;
        BallGameModel ballGame = ManagerSingleton<BallGameModel>.Instance;
        // A catch on a ball that could be a fly out records the out, unless the infield fly rule
        // was already called.
        if (ballGame.IsFlyOutPossible && !ballGame.InfieldFlyCalled )
        {
          // The out is recorded against the last runner in the active list.
          ballGame.RecordOut(ballGame.RunnerCollection.ActiveRunners.Last(), eOutType.FlyOut);
        }

        // Re-checked because the fly out just recorded may have ended the half-inning. The owner
        // must also be touching a base for a force to apply.
        if (!ManagerSingleton<BallGameModel>.Instance.IsHalfInningOver() && currentBase != eBaseType.ke_None)
        {
          ProcessForcedOut(currentBase);
        }
      }
    }

    /// <summary>
    /// Walks the active runners. The first runner forced to this base who wasn't awarded it gets a
    /// force-out attempt, and the loop stops there, so each call forces at most one runner. Runners
    /// listed before that one who are safe on this base and not veering are confirmed safe.
    /// </summary>
    private static void ProcessForcedOut(eBaseType baseType)
    {
      foreach (Runner runner in ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ActiveRunners)
      {
        if (runner.ForcedBaseType == baseType)
        {
          // Example: a runner awarded second base on a walk has equal forced and awarded bases, so
          // he can't be forced out there.
          if ((runner.AwardedBaseType == eBaseType.ke_None || runner.ForcedBaseType != runner.AwardedBaseType) )
          {
            runner.OnOutAttempt(baseType, eOutType.ForceOut);
            break;
          }
        }
        //stepping away
        else if( runner.CurrentBase.BaseType == baseType && runner.IsSafeAtCurrentBase && !runner.IsVeering )
        {
          ManagerSingleton<BallGameModel>.Instance.SafeRunner( runner, baseType);
        }
      }
    }
    
    /// <summary>
    /// True as soon as any active runner started from a base other than home plate; runners with no
    /// start base, or starting at home, don't count.
    /// </summary>
    public static bool AnyBaseOccupied() 
    { 
      bool foundBaseOccupied = false; 
      foreach( Runner runner in ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ActiveRunners ) 
      { 
        Base runnerBase = runner.StartBase; 
        if (runnerBase != null && runnerBase.Type != eThrowLocation.ke_HomePlate)
        { 
          foundBaseOccupied = true; 
          break; 
        } 
      } 
      
      return foundBaseOccupied; 
    }
    
    /// <summary>
    /// Return the action index depending on the throw location.
    /// </summary>
    /// <param name="location"></param>
    /// <returns></returns>
    private static int GetIndex(eThrowLocation location)
    {
      return FielderDispatcher.kActionStartIndex_CoveringLocation + (int)location;
    }
    
    /// <summary>
    /// Assert that the location has one the correct value.
    /// </summary>
    /// <param name="location"></param>
    /// <returns></returns>
    private static bool IsLocationValid(eThrowLocation location)
    {
      return ((int)location >= 0) && ((int)location <= 5);
    }
    
    /// <summary>
    /// Return the base fielder to cover when runners are stealing / beeing pickoffed.
    /// </summary>
    private Fielder GetCoverFielderOnSteal( eBaseType baseType )
    {
      bool rightHanded = ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.BattingRightHanded;
      eDefensePosition position;
      switch( baseType )
      {
      case eBaseType.ke_FirstBase:
        position = eDefensePosition.ke_FirstBase;
        break;
      case eBaseType.ke_SecondBase:
        position = (rightHanded) ? eDefensePosition.ke_SecondBase : eDefensePosition.ke_Shortstop;
        break;
      case eBaseType.ke_ThirdBase:
        position = eDefensePosition.ke_ThirdBase;
        break;
      case eBaseType.ke_HomePlate:
        position = eDefensePosition.ke_Catcher;
        break;
      default:
        position = eDefensePosition.ke_None;
        break;
      }
      
      return _fielders.Get(position);
    }

    /// <summary>
    /// Return the base fielder to cover when runners are beeing pickoffed.
    /// </summary>
    /// <returns>
    /// The cover fielder pickoff.
    /// </returns>
    /// <param name='locationType'>
    /// Location thrown to.
    /// </param>
    private Fielder GetCoverFielderOnPickOff(eThrowLocation locationType )
    {
      Fielder fielder;
      if ( locationType == eThrowLocation.ke_PitchOut )
      {
        fielder = _fielders.Get( eDefensePosition.ke_Catcher );
      }
      else
      {
        fielder = GetCoverFielderOnSteal( locationType.GetBase() );
      }
      
      return fielder;
    }
    
    private void OnIntroStarted()
    {
      ScriptedEventToField();
    }

    private void OnOutroStarted()
    {
      ScriptedEventToBench();
    }

    private void OnBetweenHalfInningStarted()
    {
      ScriptedEventToBench();
    }
    
    /// <summary>
    /// Moves fielders instantly to their team's dugout, unlike ScriptedEventToBench, which makes
    /// them walk there.
    /// </summary>
    private void TeleportFieldersToBench()
    {
      foreach (Fielder fielder in _fielders)
      {
        fielder.transform.position = ManagerSingleton<BallGameModel>.Instance.Dugouts[fielder.TeamSide];
      }
    }

    /// <summary>
    /// Send the fielders from the dugout to the
    /// field using a scripted event.
    /// </summary>
    private void ScriptedEventToField()
    {
      ClearFocusedFielder();
      foreach( Fielder fielder in _fielders )
      {
        fielder.Goto( new ScriptedEvent( fielder, 
                                        _defaultFielderPositions[ (int)fielder.DefensivePosition ].position.ToVector2XZ(), 
                                        ManagerSingleton<SimulationManager>.Instance.RandomGenerator.NextFloat() * kScriptedEventToFieldDelay ) );
      }
    }

    /// <summary>
    /// Sends the fielders from the field to the bench using a scripted event.
    /// </summary>
    private void ScriptedEventToBench()
    {
      // Must come before switching is disabled, because the setter ignores changes once
      // AllowFielderSwitching is false.
      ClearFocusedFielder();
      foreach( Fielder fielder in _fielders )
      {
        fielder.Goto( new ScriptedEvent( fielder,
                                         ManagerSingleton<BallGameModel>.Instance.Dugouts[fielder.TeamSide].ToVector2XZ(),
                                         ManagerSingleton<SimulationManager>.Instance.RandomGenerator.NextFloat() * kScriptedEventToBenchDelay ) );
      }

      AllowFielderSwitching = false;
      foreach(Fielder fielder in _fielders)
      {
        fielder.FielderController.ForceUnfocusFielder();
      }
    }

    /// <summary>
    /// Batter substitution does not rebuild the defense set up
    /// thus there is a difference between 2 batters in the old
    /// defensive alignment, which needs to be corrected when a
    /// defensive shifting happens.
    /// </summary>
    private void OnBatterSubstitution()
    {
      // Check to see if we need to move this alignment to the defensive starting position
      if( !TeleportFieldersForDefensiveShift() )
      {
        TeleportFieldersToDefaultPosition();
      }
      ModifyPitcherElevationDependingOnViewMode( false );
    }

    /// <summary>
    /// Teleport all fielders to their default locations.
    /// </summary>
    private void OnPlayReset( bool newHalfInning, bool newBatter )
    {
      if ( newHalfInning )
      {
        BallGameModel gameModel = ManagerSingleton<BallGameModel>.Instance;

        // Happens before positioning, so the fielders placed at the bench here are immediately
        // moved to their field positions below.
        SetTeam( ManagerSingleton<BallGameModel>.Instance.GetDefenseLineup(), gameModel.DefenseUniform );
      }

      // Re-enabled before clearing focus so that the clear is not ignored by the setter.
      AllowFielderSwitching = true;
      ClearFocusedFielder();
      _catchErrorCount = 0;

      // The defensive shift takes priority; the default layout is the fallback when no shift
      // applies.
      if (!TeleportFieldersForDefensiveShift())
        TeleportFieldersToDefaultPosition();

      // False means non-fielding height, so the pitcher is raised unless the game is between
      // innings.
      ModifyPitcherElevationDependingOnViewMode(false);

      // The network role is re-checked each play in online games; _isRegistered makes repeated
      // calls harmless.
      if ( MultiplayerManager.IsOnlineGame )
      {
        if ( IsNetworkObserver )
        {
          UnregisterDelegates();
        }
        else
        {
          RegisterDelegates();
        }
      }

      CutoffThrowLocation = eThrowLocation.ke_None;
    }

    private void OnRestoreInProgressGame()
    {
      // Restores like a reset within the same half-inning, so the lineup is not reloaded.
      OnPlayReset( false, false );
    }

    private void TeleportAndRotateFielderTowardHomePlate( Fielder fielder, Vector3 position )
    {
      fielder.transform.position = position;
      // Turns the fielder in the XZ plane toward Bases[3].
      fielder.FaceDirection_XZ(Bases[3].GetPosition() - fielder.GetPosition());
    }
    
    /// <summary>
    /// Replace all fielders on their default location.
    /// </summary>
    private void TeleportFieldersToDefaultPosition()
    {
      // Observers in online games leave fielder placement alone.
      if( MultiplayerManager.IsOnlineGame && IsNetworkObserver )
      {
        return;
      }

      bool isBatterRightHanded = ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.BattingRightHanded;
      GameFramework.ListExtension.Filter<Runner> activeRunners = ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ActiveRunners;

      bool isRunnerOnFirst = activeRunners.Exists( r => r.IsAtLocation( eBaseType.ke_FirstBase ) );
      bool isRunnerOnSecond = activeRunners.Exists( r => r.IsAtLocation( eBaseType.ke_SecondBase ) );
      bool isRunnerOnThird = activeRunners.Exists( r => r.IsAtLocation( eBaseType.ke_ThirdBase ) );

      foreach ( Fielder fielder in _fielders )
      {
        eDefensePosition defensePosition = fielder.DefensivePosition;
        Vector3 position = _defaultFielderPositions[ (int)defensePosition ].position;
        switch ( defensePosition )
        {
        case eDefensePosition.ke_FirstBase:
          {
            if ( isRunnerOnFirst )
            {
              // lead off
              position = ManagerSingleton<BallGameModel>.Instance.GetDefenseTransformWithRunnerOn( defensePosition ).position;
            }
            break;
          }
        case eDefensePosition.ke_SecondBase:
          {
            if ( isRunnerOnSecond && isBatterRightHanded )
            {
              // Protecting against the steal considering nobody is on 3rd base.
              position = ManagerSingleton<BallGameModel>.Instance.GetDefenseTransformWithRunnerOn( defensePosition ).position;
            }
            break;
          }
        case eDefensePosition.ke_Shortstop:
          {
            if ( isRunnerOnSecond && !isBatterRightHanded )
            {
              // Protecting against the steal considering nobody is on 3rd base.
              position = ManagerSingleton<BallGameModel>.Instance.GetDefenseTransformWithRunnerOn( defensePosition ).position;
            }
            break;
          }
        case eDefensePosition.ke_ThirdBase:
          {
            if ( isRunnerOnThird )
            {
              position = ManagerSingleton<BallGameModel>.Instance.GetDefenseTransformWithRunnerOn( defensePosition ).position;
            }
            break;
          }
        }

        TeleportAndRotateFielderTowardHomePlate( fielder, position );
        // Applied after the teleport, so once the at-bat has started the pitcher's XZ comes from
        // his controller, while height and facing come from the teleport.
        if (defensePosition == eDefensePosition.ke_Pitcher && ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.Started)
        {
          fielder.SetPosition_XZ(fielder.PitcherController.PitcherPosition.ToVector3XZ());
        }
      }
    }

    /// <summary>
    /// Move the infield fielder to their default location based on where the batter 
    /// is located. This function assume that the location have already been reasonable verified :
    /// this means that there is no third base runner.
    /// </summary>
    private bool TeleportFieldersForDefensiveShift()
    {
      int shiftIndex = 0;
      foreach ( Runner runner in ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ActiveRunners )
      {
        Base runnerBase = runner.CurrentBase;
        // A walked runner counts at the base he is walking to, before he arrives.
        if ( runner.IsWalking )
        {
          runnerBase = runner.TargetBase;
        }

        if ( runnerBase != null )
        {
          switch ( runnerBase.BaseType )
          {
          case eBaseType.ke_FirstBase:
            {
              shiftIndex += 1;
              break;
            }
          case eBaseType.ke_SecondBase:
            {
              shiftIndex += 2;
              break;
            }
          case eBaseType.ke_ThirdBase:
            {
              shiftIndex += 4;
              break;
            }
          }
        }
      }

      DefensiveShiftingContext defensiveShifting = ManagerSingleton<BallGameModel>.Instance.DefensiveShifting;
      if ( defensiveShifting == null )
      {
          return false;
      }

      bool isRightHanded = ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.BattingRightHanded;
      List<PlaybookShift> defensiveShiftList = null;
      if ( isRightHanded )
      {
        // right handed batter
        defensiveShiftList = defensiveShifting.RightBatterDefensiveShifts;
      }
      else
      {
        // left handed batter
        defensiveShiftList = defensiveShifting.LeftBatterDefensiveShifts;
      }

      if ( defensiveShiftList != null && defensiveShiftList.Count > 0 )
      {
        foreach ( Fielder fielder in _fielders )
        {
          eDefensePosition defensePosition = fielder.DefensivePosition;
          PlaybookShift itemShift = defensiveShiftList[shiftIndex];
          // The playbook gives a full 3D position for each fielder's role within the chosen shift.
          Vector3 position = itemShift.Get( DefensivePlaybookContext.FromDefensePositon( defensePosition ) );
          TeleportAndRotateFielderTowardHomePlate( fielder, position );
          if ( defensePosition == eDefensePosition.ke_Pitcher && ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.Started)
          {
            fielder.SetPosition_XZ( fielder.PitcherController.PitcherPosition.ToVector3XZ() );
          }
        }
        // True tells callers the default layout must not be applied on top of the shift.
        return true;
      }
      return false;
    }

    /// <summary>
    /// Dispatch the ball catch event to the best candidate fielder.
    /// This method computes which fielder's behavior has to be
    /// interrupted to ask him to catch the ball.
    /// </summary>
    /// <param name="catcher"></param>
    private void ActivateBallCatcherInternal( Fielder catcher, CatchInfo catchInfo)
    {
      catcher.FielderController.RequestCatchAtTime( this.Baseball.Trajectory, catchInfo );
    }
    
    public void OnCatchFailed(bool isError, Fielder failedCatcher)
    {
      // Every failed catch counts, whether or not isError is set.
      _catchErrorCount++;
    }

    private void PrintCatchInfo(Fielder fielder)
    {
      Debug.Log(System.Enum.GetName(typeof(eDefensePosition), fielder.DefensivePosition) + "  " + System.Enum.GetName(typeof(eCatchType), fielder.Catch.CatchType) + " " + fielder.Catch.CatchTime);
    }
    /// <summary>
    /// Apply the ball dead type on the catcher.
    /// </summary>
    /// <param name="deadBallType"></param>
    private void OnBallDead( eDeadBallType deadBallType )
    {
      switch ( deadBallType )
      {
        case eDeadBallType.HitByPitch:
        {
          OnHitByPitch();
          break;
        }
        case eDeadBallType.Foul:
        {
          for ( int i = 0; i < (int)eDefensePosition.ke_Count; ++i )
          {
            Fielder fielder = _fielders[i];
            if ( fielder == _focusedFielder )
            {
              // The focused fielder is idled only when AI drives him, so a player's input is not
              // cut off.
              if ( _focusedFielder.FielderController.AiMode )
              {
                fielder.ForceIdle();
              }
            }
            else
            {
              fielder.ForceIdle();
            }
          }
          break;
        }
      }
    }
    
    /// <summary>
    /// Defines what to do when the ball ends in the catcher’s (obnoxious) space, all other positions are naturally dismissed.
    /// </summary>
    private void OnHitByPitch()
    {
      _fielders.Get( eDefensePosition.ke_Catcher ).CancelPitchCatch();
    }

    /// <summary>
    /// Send the fielder to the fence to wait for ball.
    /// </summary>
    /// <param name="fielder"></param>
    public void SendFielderToFence(Fielder fielder )
    {
      Vector2 ballPosition = this.Baseball.Trajectory.GetPosition(this.Baseball.Trajectory.OutsideTime).ToVector2XZ();
      Vector2 fielderPosition = fielder.GetPosition().ToVector2XZ();
      Vector2 distVec = ballPosition - fielderPosition;
      
      if ( distVec.sqrMagnitude >= kDistanceAwayFromFence*kDistanceAwayFromFence )
      {
        ballPosition -= distVec.normalized * kDistanceAwayFromFence;
      }
    }

    /// <summary>
    /// Resets every fielder and moves them all to the bench; the lineup and uniform arguments are
    /// not read here.
    /// </summary>
    public void SetTeam( LineupCard lineup, UniformInfo uniform )
    {
      // The fielders are not sent directly to the bench
      // because it will be the scripted events who will handle
      // this routine on the field manager.
      for ( int i = 0; i < (int)eDefensePosition.ke_Count; ++i )
      {
        Fielder fielder = _fielders[i];
        fielder.Reset();
      }
      TeleportFieldersToBench();
    }

    private void OnCameraModeChanged( CameraMode mode )
    {
      // Fielding camera puts the pitcher at ground reference height; any other mode raises him.
      ModifyPitcherElevationDependingOnViewMode( mode == CameraMode.Fielding );
    }

    /// <summary>
    /// Only the pitcher's y changes. It is skipped for online observers and between innings or
    /// half-innings. Example: if default entry 0 has y = 0, fielding mode sets y to 0 and any other
    /// mode sets it to 0.26.
    /// </summary>
    private void ModifyPitcherElevationDependingOnViewMode( bool fieldingMode )
    {
      if ( MultiplayerManager.IsOnlineGame && IsNetworkObserver )
      {
        return;
      }

      if ( ManagerSingleton<BallGameModel>.Instance.State == eBallGameState.BetweenHalfInning || 
           ManagerSingleton<BallGameModel>.Instance.State == eBallGameState.BetweenInning )
      {
        return;
      }

      Fielder pitcher = GetFielder( eDefensePosition.ke_Pitcher );
      Vector3 position = pitcher.GetPosition();
      if ( fieldingMode )
      {
        position.y = _defaultFielderPositions[0].position.y;
      }
      else
      {
        position.y = _defaultFielderPositions[0].position.y + kPitcherFloatingHeightMeter;
      }
      pitcher.SetPosition(position);
    }

    public Vector2 GetFielderDefaultPosition( eDefensePosition defensePosition )
    {
      // XZ of the stored default transform for that position.
      return _defaultFielderPositions[ (int)defensePosition ].position.ToVector2XZ();
    }

    /// <summary>
    /// Resets every fielder's controller first, then the pitcher's pitching controller separately.
    /// </summary>
    public void ResetControlScheme()
    {
      _fielders.ForEach( x => x.FielderController.ResetControlScheme() );
      GetFielder( eDefensePosition.ke_Pitcher ).PitcherController.ResetControlScheme();
    }

    public bool IsTouchingABase( Fielder fielder )
    {
      // Checks every base value from ke_FirstBase up to and including ke_HomePlate, through each
      // base's throw location.
      for ( eBaseType baseType = eBaseType.ke_FirstBase; baseType < eBaseType.ke_HomePlate + 1; baseType++ )
      {
        if ( fielder.IsTouchingLocation( baseType.GetThrowLocation() ) )
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Returns fielders free to cover the base. Each one must be touching nothing or that base,
    /// assigned nothing or that base, not the excluded fielder, and not covering a rundown. Pitcher
    /// and catcher qualify only once the ball was hit or the pitch was caught.
    /// </summary>
    public List<Fielder> GetAvailableFieldersForCover( eBaseType baseToCover, Fielder excludedFielder = null )
    {
      FielderCollection fielderCollection = ManagerSingleton<BallGameModel>.Instance.FielderCollection;
      List<Fielder> coverableFielderList = fielderCollection.FindAll( f => 
      (f.CurrentTouchingBase == eBaseType.ke_None || f.CurrentTouchingBase == baseToCover) &&
      (f.AssignedBase == baseToCover || f.AssignedBase == eBaseType.ke_None) &&
      ( excludedFielder == null || f.DefensivePosition != excludedFielder.DefensivePosition ) && 
      ((f.IsCatcher() == false && f.IsPitcher() == false) ||
      (ManagerSingleton<BallGameModel>.Instance.WasBallHit || ManagerSingleton<BallGameModel>.Instance.WasPitchCaught)) &&
      f.IsCoveringRunDown == false );

      return coverableFielderList;
    }

    /// <summary>
    /// Seeded with the first entry; the strict comparison keeps the earlier fielder on ties. An
    /// empty list returns null.
    /// </summary>
    public Fielder GetClosestFielder(List<Fielder> fieldersList, Vector3 position)
    {
      if ( fieldersList.Count > 0 )
      {
        Fielder closestFielder = fieldersList.Aggregate(
                   (curmin, x) => (curmin == null || x.GetPosition().DistanceTo(position) < curmin.GetPosition().DistanceTo(position) ? x : curmin));

        return closestFielder;
      }

      return null;
    }

    public static List<Fielder> RemoveCatchingAndThrowingFielderFromList( List<Fielder> fieldersList )
    {
      // Returns a new list of fielders who are idle or doing anything except catching or throwing;
      // the input list is unchanged.
      return fieldersList.FindAll( f => (f.CurrentAction == null || 
        (f.CurrentAction.ActionType != eActionType.CatchBall && 
         !(f.CurrentAction.ActionType == eActionType.ThrowBall))));
    }
    /// <summary>
    /// Same fold as GetClosestFielder, measured to the target base's full 3D position; an empty
    /// list gives null.
    /// </summary>
    public Fielder GetClosestFielderToBase( List<Fielder> fieldersList, eBaseType targetBase)
    {
      if ( fieldersList.Count > 0 )
      {
        Fielder closestFielder = fieldersList.Aggregate(
                   (curmin, x) => (curmin == null || x.GetPosition().DistanceTo( ManagerSingleton<BallGameModel>.Instance.Bases[(int)targetBase].GetPosition() ) 
                   < curmin.GetPosition().DistanceTo( ManagerSingleton<BallGameModel>.Instance.Bases[(int)targetBase].GetPosition() ) ? x : curmin));

        return closestFielder;
      }

      return null;
    }

    public void CoverBase( eBaseType uncoveredBase )
    {
      // Convenience overload that discards which fielder, if any, was assigned.
      CoverBase( GetAvailableFieldersForCover( uncoveredBase ), uncoveredBase );
    }

    /// <summary>
    /// Does nothing if the base is already touched or assigned. Otherwise the nearest free fielder
    /// gets the base as his AssignedBase and the rundown-defend event is raised. Returns the
    /// assigned fielder or null.
    /// </summary>
    public Fielder CoverBase( List<Fielder> fieldersList, eBaseType uncoveredBase )
    {
      fieldersList = RemoveCatchingAndThrowingFielderFromList( fieldersList );

      if ( fieldersList.Count > 0 && !IsBaseCoveredOrAssignedCoverage( uncoveredBase ) )
      {
        Fielder closestFielder = GetClosestFielderToBase( fieldersList, uncoveredBase);
        if ( closestFielder != null )
        {
          closestFielder.AssignedBase = uncoveredBase;
          ManagerSingleton<BallGameModel>.Instance.DispatchRunDownDefendBase( closestFielder.DefensivePosition, uncoveredBase );
          return closestFielder;
        }
      }

      return null;
    }

    /// <summary>
    /// Clears the assignment of every other fielder assigned to this base and idles them, leaving
    /// the new fielder as the only one assigned.
    /// </summary>
    public void StopCoveringForOtherFielders( Fielder newlyAssignedFielder, eBaseType coveredBase )
    {
      FielderCollection fielderCollection = ManagerSingleton<BallGameModel>.Instance.FielderCollection;

      foreach (Fielder itemFielder in fielderCollection)
      {
        if (itemFielder.DefensivePosition != newlyAssignedFielder.DefensivePosition && itemFielder.AssignedBase == coveredBase)
        {
          // This fielder needs to reset his assigned base 
          // no matter what state he's in.
          itemFielder.AssignedBase = eBaseType.ke_None;
          itemFielder.ForceIdle();
        }
      }
    }
    /// <summary>
    /// Unlike CoverBase, existing assignments are ignored: the nearest free fielder takes the base
    /// and any rival assignee is released.
    /// </summary>
    public Fielder ForceCoverBase( List<Fielder> fieldersList, eBaseType uncoveredBase )
    {
      fieldersList = RemoveCatchingAndThrowingFielderFromList( fieldersList );
      
      Fielder closestFielder = GetClosestFielderToBase( fieldersList, uncoveredBase);
      if ( closestFielder != null)
      {
        closestFielder.AssignedBase = uncoveredBase;  
        ManagerSingleton<BallGameModel>.Instance.DispatchRunDownDefendBase( closestFielder.DefensivePosition, uncoveredBase );
        StopCoveringForOtherFielders( closestFielder, uncoveredBase);
        return closestFielder;
      }

      return null;
    }
    
    /// <summary>
    /// Only actual base contact counts as covered here, so a base that is merely assigned is
    /// reassigned to whoever is nearest.
    /// </summary>
    public void ForceCoverUncoveredBases()
    {
      if ( ManagerSingleton<BallGameModel>.Instance.FieldingMode )
      {
        for ( eBaseType baseType = eBaseType.ke_FirstBase; baseType < eBaseType.ke_HomePlate + 1; baseType++ )
        {
          if ( !IsBaseCovered( baseType ) )
          {
            ForceCoverBase( GetAvailableFieldersForCover( baseType ), baseType );
          }
        }
      }
    }
    
    /// <summary>
    /// Needs a hit ball as well as fielding mode, and leaves alone any base that is touched or
    /// already assigned.
    /// </summary>
    public void CoverUncoveredBases()
    {
      if ( ManagerSingleton<BallGameModel>.Instance.FieldingMode && ManagerSingleton<BallGameModel>.Instance.WasBallHit )
      {
        for ( eBaseType baseType = eBaseType.ke_FirstBase; baseType < eBaseType.ke_HomePlate + 1; baseType++ )
        {
          if ( !IsBaseCoveredOrAssignedCoverage( baseType ) )
          {
            CoverBase( GetAvailableFieldersForCover( baseType ), baseType );
          }
        }
      }
    }
    
    public bool IsBaseCovered( eBaseType baseChecked )
    {
      FielderCollection fielderCollection = ManagerSingleton<BallGameModel>.Instance.FielderCollection;
      bool isBaseCovered = fielderCollection.Exists( f => f.CurrentTouchingBase == baseChecked );
      return isBaseCovered;
    }

    public bool IsBaseCoveredOrAssignedCoverage( eBaseType baseChecked )
    {
      FielderCollection fielderCollection = ManagerSingleton<BallGameModel>.Instance.FielderCollection;
      // True when a fielder stands on the base or has it as his AssignedBase.
      return fielderCollection.Exists( f => f.CurrentTouchingBase == baseChecked || f.AssignedBase == baseChecked );
    }
    
    /// <summary>
    /// Computes two ground-level points behind srcBase, on the side away from dstBase. Example:
    /// source at (0,0,0), destination at (10,0,0), so the direction is (1,0,0); a closest distance
    /// of 3 gives pos1 = (-3,0,0). The base array is indexed by the throw-location value.
    /// </summary>
    private void GetRunDownCoverLocations( eThrowLocation firstBase, eThrowLocation nextBase, out Vector3 pos1, out Vector3 pos2 )
    {
      Base srcBase = ManagerSingleton<BallGameModel>.Instance.Bases[(int)firstBase];
      Base dstBase = ManagerSingleton<BallGameModel>.Instance.Bases[(int)nextBase];
      Vector3 srcBasePos = srcBase.GetPosition().WithY( 0.0f );
      Vector3 dstBasePos = dstBase.GetPosition().WithY( 0.0f );

      Vector3 direction = (dstBasePos - srcBasePos).normalized;

      // closest
      pos1 = srcBasePos - direction * ManagerSingleton<BallGameModel>.Instance.GetCoverDistance( eCoverType.Closest );
      pos1.y = 0.0f;
      // furthest
      pos2 = srcBasePos - direction * ManagerSingleton<BallGameModel>.Instance.GetCoverDistance( eCoverType.Furtest );
      pos2.y = 0.0f;
    }
    
    /// <summary>
    /// Skips a fielder already chasing in the rundown, so he isn't also given a cover role.
    /// </summary>
    public void AddAvailableFielder( ref List<Fielder> fielderList, eDefensePosition position )
    {
      Fielder fielder = ManagerSingleton<BallGameModel>.Instance.GetFielder( position );
      if( !fielder.IsChasingInRundown )
      {
        fielderList.Add( fielder ); 
      }
    }    
    
    /// <summary>
    /// Each supported base pair maps to a fixed trio of fielders; any other pair returns an empty
    /// list. The direction matters: first to second and second to first use different trios.
    /// </summary>
    public List<Fielder> GetAvailableFieldersForRunDownCover( eBaseType startBase, eBaseType nextBase )
    {
      FielderCollection fielderCollection = ManagerSingleton<BallGameModel>.Instance.FielderCollection;
      List<Fielder> rundownGroup = new List<Fielder>();

      //First to second base : rf, pitcher, first
      if ( startBase == eBaseType.ke_FirstBase && nextBase == eBaseType.ke_SecondBase )
      {
        AddAvailableFielder( ref rundownGroup, eDefensePosition.ke_FirstBase );
        AddAvailableFielder( ref rundownGroup, eDefensePosition.ke_Pitcher );
        AddAvailableFielder( ref rundownGroup, eDefensePosition.ke_RightField );
      }
      //second base to first or third base : ss, cf, second
      else if( startBase == eBaseType.ke_SecondBase && (nextBase == eBaseType.ke_FirstBase || nextBase == eBaseType.ke_ThirdBase) )
      {
        AddAvailableFielder( ref rundownGroup, eDefensePosition.ke_Shortstop );
        AddAvailableFielder( ref rundownGroup, eDefensePosition.ke_CenterField );
        AddAvailableFielder( ref rundownGroup, eDefensePosition.ke_SecondBase );
      }
      //third base to second base : lf, pitcher, third
      else if( startBase == eBaseType.ke_ThirdBase && nextBase == eBaseType.ke_SecondBase )
      {
        AddAvailableFielder( ref rundownGroup, eDefensePosition.ke_Pitcher );
        AddAvailableFielder( ref rundownGroup, eDefensePosition.ke_LeftField );
        AddAvailableFielder( ref rundownGroup, eDefensePosition.ke_ThirdBase );
      }
      //third base to home plate : ss, lf, third
      else if( startBase == eBaseType.ke_ThirdBase && nextBase == eBaseType.ke_HomePlate )
      {
        AddAvailableFielder( ref rundownGroup, eDefensePosition.ke_Shortstop );
        AddAvailableFielder( ref rundownGroup, eDefensePosition.ke_LeftField );
        AddAvailableFielder( ref rundownGroup, eDefensePosition.ke_ThirdBase );
      }
      //home plate to third base : pitcher, catcher, first
      else if( startBase == eBaseType.ke_HomePlate && nextBase == eBaseType.ke_ThirdBase )
      {
        AddAvailableFielder( ref rundownGroup, eDefensePosition.ke_Pitcher );
        AddAvailableFielder( ref rundownGroup, eDefensePosition.ke_Catcher );
        AddAvailableFielder( ref rundownGroup, eDefensePosition.ke_FirstBase );
      }
      
      return rundownGroup;
    }
    
    private void DebugPrintRundownGroup( List<Fielder> rundownGroup )
    {
      System.Text.StringBuilder bt = new System.Text.StringBuilder();
      bt.Append("RunDown group : ");
      foreach( Fielder fielder in rundownGroup )
      {
        bt.Append(fielder.DefensivePosition + ", " );
      }
      Debug.Log( bt.ToString() );
    }    

    /// <summary>
    /// Sets up one end of a rundown. It clears that base's two cover slots and gives the group the
    /// rundown context. A ball holder in the group who is not tagging starts chasing the runner and
    /// leaves the group. The base keeps its defender only if he isn't chasing and stands on the
    /// base; otherwise the nearest remaining fielder is forced onto it. Of those left, the one
    /// nearest pos1 takes the closest cover and the next takes the furthest.
    /// </summary>
    public void AssignRundownPositions( eBaseType firstBase, eBaseType nextBase, Runner runner )
    {
      Base srcBase = Bases[(int)firstBase];
      srcBase.FirstCoveringFielder = null;
      srcBase.SecondCoveringFielder = null;

      // 1) for each player, call with info:
      // "int n, Vector2 coverPosition1 or 2": time to reach the position and cover a specific base if standing near it
      List<Fielder> rundownGroup = GetAvailableFieldersForRunDownCover( firstBase, nextBase );

      // there's nothing else that can be deduced here... there's no team to cover
      if( rundownGroup.Count == 0 )
        return;

      foreach( Fielder fielder in rundownGroup )
      {
        fielder.SetNewRundownInformation( firstBase, nextBase, runner );
      }

      // only seeking if man with ball is in the group and he's not already seeking
      Fielder manWithBall = Baseball.Owner != null ? rundownGroup.Find( f => f.HasBall ) : null;
    
      // Taken out of the group so the chaser isn't also assigned a base or cover spot.
      if ( manWithBall != null && !manWithBall.IsTagging )
      {
        manWithBall.FielderRole.StartRundownTagRunner( firstBase, nextBase, runner );
        rundownGroup.Remove( manWithBall );
      }

      // 2) determine if current defender is allowed to continue covering
      Fielder firstBaseCoverer = srcBase.DefendingFielder;

      if( firstBaseCoverer != null && !firstBaseCoverer.IsChasingInRundown && firstBaseCoverer.IsTouchingLocation(firstBase.GetThrowLocation()))
      {
        rundownGroup.Remove(firstBaseCoverer);
      }
      else
      {
        // May return null if no candidate is left; removing null from the list below then does
        // nothing.
        firstBaseCoverer = ForceCoverBase( rundownGroup, firstBase );
      }

      // Ensures the base defender, kept or newly forced, is not reused as a backup cover.
      rundownGroup.Remove(firstBaseCoverer);

      // 3) pos1 / pos2, determine who's closest to pos1, who's closest to pos2
      Vector3 pos1, pos2;
      GetRunDownCoverLocations( firstBase.GetThrowLocation(), nextBase.GetThrowLocation(), out pos1, out pos2 );
      
      if( srcBase.FirstCoveringFielder == null )
      {
        Fielder firstFielder = GetClosestFielder( rundownGroup, pos1 );

        if( firstFielder != null ) //Should always be true ( there were at least 2 guys covering the base)
        {
          srcBase.FirstCoveringFielder = firstFielder;
        
          // 4) send guy to new location
          firstFielder.StartRunDownCover( firstBase, nextBase, runner, eCoverType.Closest, pos1 );
          rundownGroup.Remove( firstFielder );
        }
      }

      // 4) send second guy to new location
      if( srcBase.SecondCoveringFielder == null && rundownGroup.Count > 0 )
      {
        // The furthest cover is simply the first fielder left in trio order, not the one nearest
        // pos2.
        Fielder secondFielder = rundownGroup[0];
        if( secondFielder != null )
        {      
          srcBase.SecondCoveringFielder = secondFielder;
          secondFielder.StartRunDownCover( firstBase, nextBase, runner, eCoverType.Furtest, pos2 );
        }
      }
    }
    private void OnRunDownStarted( eBaseType firstBase, eBaseType nextBase, Runner runner )
    {
      // Runs once for each end of the basepath, swapping the bases, so both ends get a defender
      // and backups from their own trio.
      AssignRundownPositions( firstBase, nextBase, runner );
      AssignRundownPositions( nextBase, firstBase, runner );
    }    
    #endregion

    #region Structures
    /// <summary>
    /// Immutable pairing of a fielder with one of his actions; only the constructor sets the
    /// values.
    /// </summary>
    public struct ActionInfo
    {
      private Fielder _fielder;
      private FielderAction _action;

      public ActionInfo(Fielder fielder, FielderAction action)
      {
        _fielder = fielder;
        _action = action;
      }

      public Fielder Fielder
      {
        get { return _fielder; }
        private set { _fielder = value; }
      }

      public FielderAction Action
      {
        get { return _action; }
        private set { _action = value; }
      }
    }
    #endregion
  }
}
