/*
 * Base class for achievement trackers. The constructor attaches thirteen handlers to events on
 * BallGameModel and on the main user's lineup card, and Dispose detaches the same thirteen. Every
 * handler except OnGameOverPatch is a virtual no-op, so a subclass overrides only the events it
 * scores. The game model, the main user and the team sides are looked up from singletons on each
 * access instead of being cached. As a result, subscribing and unsubscribing both act on whatever
 * model and lineup card are current at that moment, so Dispose must run while the same instances
 * are still in place.
 */
namespace Game
{   
using System;

public class BaseAchievementTracker : IDisposable
{
    public const int kRunnerOnBaseForGrandSlam = 3;

    #region Constructors / Destructor

    public BaseAchievementTracker()
    {
        _model.MainUserLineupCard.OnBattingStatUpdate += OnBattingStatUpdate;
        _model.MainUserLineupCard.OnPitchingStatUpdate += OnPitchingStatUpdate;
        _model.OnOffenseEvent += OnOffenseEvent;
        _model.OnRunScored += OnRunScored;
        _model.OnGameOver += OnGameOverPatch;
        _model.OnHalfInningOver += OnHalfInningOver;
        _model.OnHalfInningChanged += OnHalfInningChanged;
        _model.OnBallCaught += OnBallCaught;
        _model.OnOut += OnOut;
        _model.OnRestoreInProgressGame += OnRestoreInProgressGame;
        _model.OnBallHit += OnBallHit;
        _model.OnBallThrownAttempt += OnBallThrownAttempt;
        _model.OnOutroStarted += OnOutroStarted;
    }

    #endregion Constructors / Destructor

    #region Protected Properties

    protected BallGameModel _model { get { return ManagerSingleton<BallGameModel>.Instance; } }

    protected User _mainUser { get { return ManagerSingleton<GlobalData>.Instance.Session.MainUser; } }

    /// <summary>
    /// The main user is compared with the game setup's home user, so any user other than the home
    /// user is treated as Away.
    /// </summary>
    protected TeamSide _teamSide { get { return _mainUser == ManagerSingleton<GlobalData>.Instance.GameSetup.GetUser(TeamSide.Home) ? TeamSide.Home : TeamSide.Away; } }

    protected TeamSide _opposingTeamSide { get { return _teamSide == TeamSide.Home ? TeamSide.Away : TeamSide.Home; } }

    /// <summary>
    /// Resolves the opposing side on every call, so it follows _teamSide if the game setup changes.
    /// </summary>
    protected LineupCard _opposingTeamLineupCard { get { return _opposingTeamSide == TeamSide.Home ? _model.HomeLineupCard : _model.AwayLineupCard; } }

    #endregion Protected Properties


    /// <summary>
    /// Virtual, so a subclass that adds its own subscriptions can release them and then call this
    /// base version to drop the shared ones.
    /// </summary>
    public virtual void Dispose()
    {
        _model.MainUserLineupCard.OnBattingStatUpdate -= OnBattingStatUpdate;
        _model.MainUserLineupCard.OnPitchingStatUpdate -= OnPitchingStatUpdate;
        _model.OnOffenseEvent -= OnOffenseEvent;
        _model.OnRunScored -= OnRunScored;
        _model.OnGameOver -= OnGameOverPatch;
        _model.OnHalfInningOver -= OnHalfInningOver;
        _model.OnHalfInningChanged -= OnHalfInningChanged;
        _model.OnBallCaught -= OnBallCaught;
        _model.OnOut -= OnOut;
        _model.OnRestoreInProgressGame -= OnRestoreInProgressGame;
        _model.OnBallHit -= OnBallHit;
        _model.OnBallThrownAttempt -= OnBallThrownAttempt;
        _model.OnOutroStarted -= OnOutroStarted;
    }


    #region Private Functions

    protected virtual void OnOffenseEvent(eOffenseEvent offenseEvent, Runner runner, uint runnersOnBase) { }

    /// <summary>
    /// Adapts the two-argument game-over event to the one-argument hook and discards the forfeit
    /// type, so subclasses cannot tell a forfeit from a normal end.
    /// </summary>
    private void OnGameOverPatch(TeamSide teamSide, BallGameModel.eForfeitType forfeitType) { OnGameOver(teamSide); }

    protected virtual void OnGameOver(TeamSide teamSide) { }

    protected virtual void OnHalfInningOver() { }

    protected virtual void OnHalfInningChanged() { }

    protected virtual void OnBattingStatUpdate(LineupCard.BatterEntry batterEntry, BattingResults.CumulativeStats stat, int qty) { }

    protected virtual void OnPitchingStatUpdate(LineupCard.PitcherEntry pitcherEntry, PitchingResults.CumulativeStats stat, int qty) { }

    protected virtual void OnRunScored(int qty) { }

    protected virtual void OnBallHit(eHitType hitType, CatchInfo catchInfo, eDefensePosition bestCatcher) { }

    protected virtual void OnOut(Runner runner, eOutType outType, int playOutCount) { }

    protected virtual void OnSeasonAchievementReached(eTeam team) { }

    protected virtual void OnRestoreInProgressGame() { }

    protected virtual void OnBallThrownAttempt(Fielder thrower, Fielder receiver, eThrowType throwType, bool willBeReceived, float catchTime) { }

    protected virtual void OnBallCaught(Fielder receiver, CatchInfo catchInfo) { }

    protected virtual void OnOutroStarted() { }
    #endregion Private Functions
}
}
