/*
 * Drives the in-game baseball HUD by turning events from the ball game model, camera manager, HUD
 * view, popup component and multiplayer manager into updates on the HUD menu view. Enter
 * subscribes to those events and fills the panels, while Leave removes the same set and Clean
 * drops pending state, so the two lists must match. Each timed hide is a Task field holding a
 * timer followed by a callback. Run advances each of these tasks every frame and nulls it on
 * success, so assigning a field restarts its countdown. Run also watches for lost connections in
 * friendly and ranked games, plays the home-run score count-up and follows batter-controller
 * changes.
 */
using GFAsyncLib;using GFContextLib;using GameFramework;using GameFramework.debug;using GameFramework.debug.control;using UnityEngine;using System.Collections;namespace Game{public class HUDComponent:MultiplayerGlobalDataListenerComponent{
/// <summary>
/// Seconds a message line stays up before its hide callback. It is also the gap before the
/// follow-up Out or Walk text and between score-updater steps.
/// </summary>
const float kGameEventDelay=1f;
const float kOnlineGameEventDelay=2f;
/// <summary>
/// Seconds the pitch speed stays on the score panel before the ball and strike counts are written
/// back. DelayHideScoreUpdater reuses it at game over.
/// </summary>
const float kPitchSpeedTextDelay=1.5f;
/// <summary>
/// Total seconds for the home-run count-up, which ShowScoreUpdater splits evenly per run. It is
/// also the hold before the updater closes after a normal run sequence.
/// </summary>
const float kTopScorePanelDelay=2f;
/// <summary>
/// After a third strike that is not a foul, seconds before the score panel box refreshes and
/// _recentStrikeout clears.
/// </summary>
const float kKboxDelay=3f;
/// <summary>
/// Seconds the pitcher info panel stays up before OnPitcherTimerFinished hides it.
/// </summary>
const float kPitcherPanelDelay=4f;
/// <summary>
/// Seconds the pitcher and runner callouts keep following their position before they are hidden.
/// </summary>
const float kPitcherCalloutDelay=4f;
const float kAchievementDisplayTime=5f;
/// <summary>
/// Pixel margin from every screen edge that AllBasesVisible requires each base to keep.
/// </summary>
const float kBaseDeltaPosition=20f;
const float kBatterPanelDelay=4f;
const float kShowInputDelay=0.1f;
/// <summary>
/// Hide timer used by DisplayOnlineMessage. It is separate from the _displayTimer countdown used by
/// the forfeit and auto-pitch banners.
/// </summary>
Task _onlineGameEventTasks;
/// <summary>
/// One hide timer per GameEventLine, indexed by the line's integer value. The constructor sizes it
/// to three slots.
/// </summary>
Task[] _gameEventTasks;
Task _strikeOutWalkTask;
/// <summary>
/// Fires OnStrikeOutTimerFinished kKboxDelay seconds after a third strike that is not a foul.
/// </summary>
Task _kBoxTask;
/// <summary>
/// Pending pitch-speed display. OnStrikeCount creates it only when none is pending, so a second
/// pitch inside 1.5 seconds does not extend it.
/// </summary>
Task _scorePanelPitchSpeedTask;
Task _pitcherPanelTask;
Task _pitcherCalloutTask;
/// <summary>
/// Steps the score updater one run per tick for non-home-run scoring. _closeScoreUpdaterTask then
/// hides the updater.
/// </summary>
Task _scoreUpdaterTask;
Task _closeScoreUpdaterTask;
/// <summary>
/// Shows Out one delay after the infield fly message.
/// </summary>
Task _infieldFlyTask;
/// <summary>
/// Runs still to be stepped through by OnUpdaterTimerFinished, kept one below the pending count so
/// that -1 means idle. For example, two runs from idle set it to 1, and the two timer ticks bring
/// it back to -1.
/// </summary>
int _moreRunsScored=-1;
/// <summary>
/// Set by a strikeout and cleared by the K box timer, a Bat camera switch or the end of the
/// half-inning. While it is set, a new batter keeps the old ball and strike display.
/// </summary>
bool _recentStrikeout;
/// <summary>
/// Set by a walk or an unswung hit-by-pitch, either locally or through the RPC handler.
/// OnRestoreInProgressGame reads it to put the score panel in the Bases state, and every play reset
/// clears it.
/// </summary>
bool _walkOrHBP;
bool _ballHasBeenCaught;
/// <summary>
/// Set when runs score on a home-run ball outside Demo mode. It chooses the count-up path in
/// ShowScoreUpdater and is cleared when the updater closes.
/// </summary>
bool _justHitHomeRun;
/// <summary>
/// Runs from the current home run still to be counted up on the updater. Run lowers it by one per
/// step.
/// </summary>
int _homeRunScore;
/// <summary>
/// Seconds between count-up steps. _currentScoreUpdateDelay holds the time elapsed since the last
/// step.
/// </summary>
float _scoreUpdateDelay;
float _currentScoreUpdateDelay;
/// <summary>
/// Enables the per-frame home-run count-up in Run.
/// </summary>
bool _updateCutsceneScore;
/// <summary>
/// True only while the camera is in Fielding mode. It keeps the mini-map forced visible every frame
/// and gates the mini-map input on overthrows and catches.
/// </summary>
bool _basesVisibilityTracking;
/// <summary>
/// Set by Unfocus when a pitch-speed timer was pending, so that Focus re-arms it.
/// </summary>
bool _needToResetScorePanelPitchSpeedTimer;
bool _needToResetScoreUpdaterTimer;
/// <summary>
/// Remembers that the last reset began a half-inning, so the next OnPlayStarted shows the pitcher
/// panel again.
/// </summary>
bool _newHalfInningOnLastPlayReset;
/// <summary>
/// True between OnHalfInningOver and OnHalfInningChanged. Catches in that window leave the mini-map
/// input and cutoff button alone.
/// </summary>
bool _inningHasEnded;
/// <summary>
/// Makes only the first call to SetCurrentBatterInformations that comes from a substitution pass
/// the extra true flag to the view.
/// </summary>
bool _setBatterInfoFirstTime;
/// <summary>
/// Focused fielder received while the camera was not in Bat mode. It is applied on the next switch
/// to Bat.
/// </summary>
Player _currentFocusFielder;
/// <summary>
/// Guards the disconnection handling in Run so it runs at most once between Enter calls.
/// </summary>
bool _disconnected;
/// <summary>
/// Batter controller whose OnSetState currently feeds the bunt display.
/// </summary>
BatterController _cachedBatterController;
Task _batterPanelTask;
Task _delayedShowInputTask;
/// <summary>
/// Seconds left on the online event banner, counted down in Run while _onlineGameEventIsDisplayed
/// is true.
/// </summary>
float _displayTimer;
bool _onlineGameEventIsDisplayed;
bool _needToResetOnlineGameEventTimer;
/// <summary>
/// Debug overrides that keep the first or third base side camera on regardless of runners or
/// fielding mode.
/// </summary>
bool firstBaseCameraAlwaysVisible;
bool thirdBaseCameraAlwaysVisible;
CameraMode _lastCameraMode=CameraMode.Bat;
/// <summary>
/// Debug menu page registered in Enter and removed in Leave.
/// </summary>
Page page;
/// <summary>
/// Order in which today's batting stats are tried for the batter panel summary. Count ends the
/// loop.
/// </summary>
enum eBattingStatPriority{
HomeRun,RBI,Triple,Double,Run,SB,HBP,BB,SO,Count
}
/// <summary>
/// Passes the action task counts and a run-when-entered scope to the base context component, then
/// allocates the three message-line timer slots.
/// </summary>
public HUDComponent():base(new GFContextComponent.ActionTaskCount(0,0,1,1,1,1),GFContextRunScope.eRunWhenEntered){
_gameEventTasks=new Task[3];
}
GlobalData GlobalData{
get{
return ManagerSingleton<GlobalData>.Instance;
}
}
/// <summary>
/// Reads the setup on every access, so it reflects the current game setup.
/// </summary>
bool IsMultiplayer{
get{
return GlobalData.GameSetup.IsMultiplayer;
}
}
/// <summary>
/// Subscribes to every model, camera, view and popup event that Leave removes, then fills the score
/// panel, mini-map, pitcher panel and batter panel. The pitcher panel gets a 4-second hide timer.
/// The multiplayer RPC handler is attached only for multiplayer setups; Leave checks the same flag,
/// so the setup must not change in between.
/// </summary>
protected override GFAsyncTask Enter(uint aActionTask){
_disconnected=false;
ManagerSingleton<BallGameModel>.Instance.OnFieldingModeEnabled+=OnFieldingModeEnabled;
ManagerSingleton<BallGameModel>.Instance.OnLeaveGame+=OnLeaveGame;
ManagerSingleton<BallGameModel>.Instance.OnPlayReset+=OnPlayReset;
ManagerSingleton<BallGameModel>.Instance.OnRestoreInProgressGame+=OnRestoreInProgressGame;
ManagerSingleton<BallGameModel>.Instance.OnPlayStarted+=OnPlayStarted;
ManagerSingleton<BallGameModel>.Instance.OnOffenseEvent+=OnOffenseEvent;
ManagerSingleton<BallGameModel>.Instance.OnOut+=OnOut;
ManagerSingleton<BallGameModel>.Instance.OnRunScored+=OnRuns;
ManagerSingleton<BallGameModel>.Instance.AddStrikeCountDelegate(OnStrikeCount);
ManagerSingleton<BallGameModel>.Instance.OnHalfInningOver+=OnHalfInningOver;
ManagerSingleton<BallGameModel>.Instance.OnHalfInningChanged+=OnHalfInningChanged;
ManagerSingleton<BallGameModel>.Instance.OnSafeCall+=OnSafeCall;
ManagerSingleton<BallGameModel>.Instance.OnFocusedFielderChanged+=OnFocusedFielderChanged;
ManagerSingleton<BallGameModel>.Instance.OnBatterSubstitution+=OnBatterSubstitution;
ManagerSingleton<BallGameModel>.Instance.OnPitcherSubstitution+=OnPitcherSubstitution;
ManagerSingleton<BallGameModel>.Instance.OnPitchStarted+=OnPitchStarted;
ManagerSingleton<CameraManager>.Instance.OnSideCameraChange+=OnSideCameraChange;
ManagerSingleton<CameraManager>.Instance.OnCameraModeChanged+=OnCameraModeChanged;
ManagerSingleton<BallGameModel>.Instance.OnCutsceneEvent+=OnCutsceneEvent;
ManagerSingleton<BallGameModel>.Instance.OnBallCaught+=OnBallCaught;
ManagerSingleton<BallGameModel>.Instance.OnOverthrow+=OnOverthrow;
ManagerSingleton<BallGameModel>.Instance.OnInfieldFly+=OnInfieldFly;
ManagerSingleton<BallGameModel>.Instance.OnGameOver+=OnGameOver;
ManagerSingleton<BallGameModel>.Instance.OnOutroDone+=OnOutroDone;
ManagerSingleton<BallGameModel>.Instance.OnGameFinished+=OnGameFinished;
ManagerSingleton<BallGameModel>.Instance.OnPlayHomeRunSequence+=OnPlayHomeRunSequence;
ManagerSingleton<BallGameModel>.Instance.OnPickOffIntent+=OnPickOffIntent;
ManagerSingleton<BallGameModel>.Instance.OnFielderIsCutoff+=OnFielderIsCutoff;
ManagerSingleton<BallGameModel>.Instance.AddOnBallThrown(OnBallThrown);
UIScreenFactory.HUDMenuViewInstance.OnUIScreenViewEvent+=OnUICallback;
(Context as MenuContext).PopupUserFeedbackComponent.onTransitionCompleted+=OnPopupFeedback;
if(ManagerSingleton<GlobalData>.Instance.GameSetup.IsMultiplayer){
ManagerSingleton<MultiplayerManager>.Instance.onOffenseEventUpdate+=OnOffenseEventUpdate;
}
InitScorePanel();
// InitMiniMap hides the map before creating the runner markers.
InitMiniMap();
SetCurrentPitcherInformations();
_pitcherPanelTask=new TaskSequence(new Task[]{new TimerTask(kPitcherPanelDelay,true),new DelegateTask(delegate{
OnPitcherTimerFinished();
})});
SetCurrentBatterInformations();
page=new ObjectPage("Hud",this);
ManagerSingleton<DebugMenu>.Instance.Add(page);
// Batting or pitching mobile input is shown at entry only when the camera is already in Bat mode.
// OnPlayReset shows it on later plays.
if(ManagerSingleton<CameraManager>.Instance.CurrentMode==CameraMode.Bat){
UIScreenFactory.HUDMenuViewInstance.SetBattingOrPitchingMobileInputVisibility(true);
}
return base.Enter(aActionTask);
}
/// <summary>
/// Shows the HUD again. Unless a home-run sequence is playing or the game was quit, it also
/// restores the onboarding panel, the side-camera elements as they were, the score panel and the
/// batter info. It then re-arms the timers that Unfocus noted.
/// </summary>
protected override GFAsyncTask Focus(uint aActionTask){
base.Focus(aActionTask);
UIScreenFactory.HUDMenuViewInstance.SetHudVisibility(true);
if(!ManagerSingleton<BallGameModel>.Instance.IsHomeRunSequencePlaying&&ManagerSingleton<BallGameModel>.Instance.GameOverType!=BallGameModel.eGameOverType.QuitGame){
ManagerSingleton<OnboardingPanel>.Instance.gameObject.SetActive(true);
UIScreenFactory.HUDMenuViewInstance.ToggleFocusedHudElements(UIScreenFactory.HUDMenuViewInstance.WasLeftCameraVisible,UIScreenFactory.HUDMenuViewInstance.WasRightCameraVisible);
UIScreenFactory.HUDMenuViewInstance.SetScorePanelVisibility(true);
UIScreenFactory.HUDMenuViewInstance.SetCurrentBatterInformationsVisibility(true);
}
// The pitcher panel timer is always recreated, so a panel left open while unfocused is hidden 4
// seconds after focus returns.
_pitcherPanelTask=new TaskSequence(new Task[]{new TimerTask(kPitcherPanelDelay,true),new DelegateTask(delegate{
OnPitcherTimerFinished();
})});
if(_needToResetScorePanelPitchSpeedTimer){
_needToResetScorePanelPitchSpeedTimer=false;
// A fresh 1.5-second timer replaces the pending one, so the ball and strike counts are still
// restored after returning.
_scorePanelPitchSpeedTask=new TaskSequence(new Task[]{new TimerTask(kPitchSpeedTextDelay,true),new DelegateTask(delegate{
OnPitchSpeedTimerFinished();
})});
}
// Every message line gets a new 1-second hide timer. This replaces any pending timer and hides
// whatever text was left on that line.
for(GameEventLine currentLine=GameEventLine.eEventLine0;currentLine<GameEventLine.Count;++currentLine){
// A C# for-loop variable is a single shared variable, so capturing it directly would make every
// delegate see GameEventLine.Count after the loop ends. The per-iteration copy keeps each line's
// own value.
GameEventLine currentLineCopy=currentLine;
_gameEventTasks[(int)currentLineCopy]=new TaskSequence(new Task[]{new TimerTask(kGameEventDelay,true),new DelegateTask(delegate{
OnGameEventTimerFinished(currentLineCopy);
})});
}
if(_needToResetScoreUpdaterTimer){
_needToResetScoreUpdaterTimer=false;
// The score updater that was pending a close gets a 1-second close timer instead of its remaining
// time.
_closeScoreUpdaterTask=new TaskSequence(new Task[]{new TimerTask(kGameEventDelay,true),new DelegateTask(delegate{
OnUpdaterScoreTimerFinished();
})});
}
// A banner that was showing at Unfocus is shown again and restarts from the auto-pitch warning
// display time.
if(_needToResetOnlineGameEventTimer){
_needToResetOnlineGameEventTimer=false;
UIScreenFactory.HUDMenuViewInstance.SetOnlineGameEventVisibility(true);
_displayTimer=ManagerSingleton<BallGameModel>.Instance.RankConstants.AutopitchingWarningDisplayTime;
_onlineGameEventIsDisplayed=true;
}
return AsyncTaskMgr.DoneInstance;
}
/// <summary>
/// Hides the HUD and onboarding panel, then records which timers were pending (pitch speed,
/// score-updater close, online banner) so that Focus can re-arm them.
/// </summary>
protected override GFAsyncTask Unfocus(uint aActionTask){
base.Unfocus(aActionTask);
UIScreenFactory.HUDMenuViewInstance.SetHudVisibility(false);
_needToResetScorePanelPitchSpeedTimer=_scorePanelPitchSpeedTask!=null;
_needToResetScoreUpdaterTimer=_closeScoreUpdaterTask!=null;
_needToResetOnlineGameEventTimer=_onlineGameEventIsDisplayed;
ManagerSingleton<OnboardingPanel>.Instance.gameObject.SetActive(false);
return AsyncTaskMgr.DoneInstance;
}
/// <summary>
/// Removes the debug page, unsubscribes the same handlers that Enter added, and clears pending
/// timers and flags through Clean.
/// </summary>
protected override GFAsyncTask Leave(uint aActionTask){
base.Leave(aActionTask);
ManagerSingleton<DebugMenu>.Instance.Remove(page);
ManagerSingleton<BallGameModel>.Instance.OnFieldingModeEnabled-=OnFieldingModeEnabled;
ManagerSingleton<BallGameModel>.Instance.OnLeaveGame-=OnLeaveGame;
ManagerSingleton<BallGameModel>.Instance.OnPlayReset-=OnPlayReset;
ManagerSingleton<BallGameModel>.Instance.OnRestoreInProgressGame-=OnRestoreInProgressGame;
ManagerSingleton<BallGameModel>.Instance.OnPlayStarted-=OnPlayStarted;
ManagerSingleton<BallGameModel>.Instance.OnOffenseEvent-=OnOffenseEvent;
ManagerSingleton<BallGameModel>.Instance.OnOut-=OnOut;
ManagerSingleton<BallGameModel>.Instance.OnRunScored-=OnRuns;
ManagerSingleton<BallGameModel>.Instance.RemoveStrikeCountDelegate(OnStrikeCount);
ManagerSingleton<BallGameModel>.Instance.OnHalfInningOver-=OnHalfInningOver;
ManagerSingleton<BallGameModel>.Instance.OnHalfInningChanged-=OnHalfInningChanged;
ManagerSingleton<BallGameModel>.Instance.OnSafeCall-=OnSafeCall;
ManagerSingleton<BallGameModel>.Instance.OnFocusedFielderChanged-=OnFocusedFielderChanged;
ManagerSingleton<BallGameModel>.Instance.OnBatterSubstitution-=OnBatterSubstitution;
ManagerSingleton<BallGameModel>.Instance.OnPitcherSubstitution-=OnPitcherSubstitution;
ManagerSingleton<BallGameModel>.Instance.OnPitchStarted-=OnPitchStarted;
ManagerSingleton<CameraManager>.Instance.OnSideCameraChange-=OnSideCameraChange;
ManagerSingleton<CameraManager>.Instance.OnCameraModeChanged-=OnCameraModeChanged;
ManagerSingleton<BallGameModel>.Instance.OnCutsceneEvent-=OnCutsceneEvent;
ManagerSingleton<BallGameModel>.Instance.OnBallCaught-=OnBallCaught;
ManagerSingleton<BallGameModel>.Instance.OnOverthrow-=OnOverthrow;
ManagerSingleton<BallGameModel>.Instance.OnInfieldFly-=OnInfieldFly;
ManagerSingleton<BallGameModel>.Instance.OnGameOver-=OnGameOver;
ManagerSingleton<BallGameModel>.Instance.OnOutroDone-=OnOutroDone;
ManagerSingleton<BallGameModel>.Instance.OnGameFinished-=OnGameFinished;
ManagerSingleton<BallGameModel>.Instance.OnPlayHomeRunSequence-=OnPlayHomeRunSequence;
ManagerSingleton<BallGameModel>.Instance.OnPickOffIntent-=OnPickOffIntent;
ManagerSingleton<BallGameModel>.Instance.OnFielderIsCutoff-=OnFielderIsCutoff;
ManagerSingleton<BallGameModel>.Instance.RemoveOnBallThrown(OnBallThrown);
UIScreenFactory.HUDMenuViewInstance.OnUIScreenViewEvent-=OnUICallback;
(Context as MenuContext).PopupUserFeedbackComponent.onTransitionCompleted-=OnPopupFeedback;
if(ManagerSingleton<GlobalData>.Instance.GameSetup.IsMultiplayer){
ManagerSingleton<MultiplayerManager>.Instance.onOffenseEventUpdate-=OnOffenseEventUpdate;
}
Clean();
return AsyncTaskMgr.DoneInstance;
}
/// <summary>
/// Drops every pending timer without running its callback, so any text or panel still showing stays
/// as it is. It returns the run counter to -1 and the home-run counter to 0.
/// </summary>
void Clean(){
for(int gameTaskIndex=0;gameTaskIndex<_gameEventTasks.Length;++gameTaskIndex){
_gameEventTasks[gameTaskIndex]=null;
}
_onlineGameEventTasks=null;
_strikeOutWalkTask=null;
_kBoxTask=null;
_scorePanelPitchSpeedTask=null;
_pitcherPanelTask=null;
_pitcherCalloutTask=null;
_scoreUpdaterTask=null;
_closeScoreUpdaterTask=null;
_infieldFlyTask=null;
_recentStrikeout=false;
_walkOrHBP=false;
_justHitHomeRun=false;
_homeRunScore=0;
_scoreUpdateDelay=0f;
_currentScoreUpdateDelay=0f;
_updateCutsceneScore=false;
_moreRunsScored=-1;
_basesVisibilityTracking=false;
_needToResetScorePanelPitchSpeedTimer=false;
_currentFocusFielder=null;
_cachedBatterController=null;
_batterPanelTask=null;
_lastCameraMode=CameraMode.Bat;
_delayedShowInputTask=null;
}
/// <summary>
/// Each frame it checks for a lost connection, advances every pending timer, plays the home-run
/// count-up, counts down the online banner, keeps the fielding mini-map visible and follows
/// batter-controller changes, in that order.
/// </summary>
protected override void Run(float aDeltaTime){
base.Run(aDeltaTime);
// Only friendly and ranked games react to a lost connection.
if(ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode==eGameMode.Friendly||ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode==eGameMode.Ranked){
// This needs a ready session and the flag still clear, so a loss is handled once per Enter and
// ignored before the session is ready.
if(!MultiplayerManager.IsConnected&&ManagerSingleton<GlobalData>.Instance.Session.IsReady&&!_disconnected){
// Finds the independent menu by its tag, then hides and stops its ranked timer and forfeit
// message. The tagged object must exist for this lookup to succeed.
IndependantMenuView independantMenuView=GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
independantMenuView.SetRankedTimerVisibility(false);
independantMenuView.SetForfeitMessageVisibility(false);
independantMenuView.StopRankedTimer();
_disconnected=true;
if(ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode==eGameMode.Friendly){
// A friendly game that already ended normally is marked as disconnected between game over and the
// newspaper. The status then leaves None and no in-game disconnection popup appears.
if(ManagerSingleton<BallGameModel>.Instance.GameOverType!=BallGameModel.eGameOverType.GameIsNotOver&&ManagerSingleton<BallGameModel>.Instance.GameOverType!=BallGameModel.eGameOverType.ForfeitEnding){
GlobalData.DisconnectionStatus=GlobalData.eDisconnectionStatus.BetweenGameOverAndNewsPaper;
}
// Only a loss during play, with no status recorded yet, shows the friendly disconnection popup.
if(GlobalData.DisconnectionStatus==GlobalData.eDisconnectionStatus.None){
DisplayPopUp(PopupTransitionMap.ePopupTransition.FriendlyDualDisconnectionInGame,Device.Invalid);
}
}else if(ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode==eGameMode.Ranked){
if(GlobalData.DisconnectionStatus==GlobalData.eDisconnectionStatus.None){
// A ranked loss with no recorded status shows a popup only while the game is still running.
if(!ManagerSingleton<BallGameModel>.Instance.IsGameOver){
// If the main user's device is still signed in, the loss is reported as caused by the opponent;
// otherwise it is reported as the user's own.
PopupTransitionMap.ePopupTransition popupTransition=Core.IsUserSignedIn((uint)ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device)?PopupTransitionMap.ePopupTransition.RankedSessionLostByOpponent:PopupTransitionMap.ePopupTransition.UserLoseRankedSession;
DisplayPopUp(popupTransition,Device.Invalid);
}
}else{
// A status already recorded, such as NormalGameOver from OnLeaveGame, marks an expected loss. Only
// the recorded type is reset and no popup appears.
GlobalData.ResetDisconnectionType();
}
}
}
}
// Advances each message line's timer. A succeeded task is dropped, so its callback runs only once.
for(int gameTaskIndex=0;gameTaskIndex<_gameEventTasks.Length;++gameTaskIndex){
if(_gameEventTasks[gameTaskIndex]!=null){
Task.Status gameTaskStatus=_gameEventTasks[gameTaskIndex].Execute(aDeltaTime);
if(gameTaskStatus==Task.Status.Succeeded){
_gameEventTasks[gameTaskIndex]=null;
}
}
}
// The remaining timers follow the same execute-then-null pattern. When several finish on one
// frame, their callbacks fire in the order of these blocks.
if(_onlineGameEventTasks!=null){
Task.Status onlineGameEventTaskStatus=_onlineGameEventTasks.Execute(aDeltaTime);
if(onlineGameEventTaskStatus==Task.Status.Succeeded){
_onlineGameEventTasks=null;
}
}
if(_kBoxTask!=null){
Task.Status kBoxTaskStatus=_kBoxTask.Execute(aDeltaTime);
if(kBoxTaskStatus==Task.Status.Succeeded){
_kBoxTask=null;
}
}
if(_scorePanelPitchSpeedTask!=null){
Task.Status scorePanelTaskStatus=_scorePanelPitchSpeedTask.Execute(aDeltaTime);
if(scorePanelTaskStatus==Task.Status.Succeeded){
_scorePanelPitchSpeedTask=null;
}
}
if(_batterPanelTask!=null){
Task.Status batterPanelTaskStatus=_batterPanelTask.Execute(aDeltaTime);
if(batterPanelTaskStatus==Task.Status.Succeeded){
_batterPanelTask=null;
}
}
if(_delayedShowInputTask!=null){
Task.Status delayedShowInputRaskStatus=_delayedShowInputTask.Execute(aDeltaTime);
if(delayedShowInputRaskStatus==Task.Status.Succeeded){
_delayedShowInputTask=null;
}
}
if(_pitcherPanelTask!=null){
Task.Status currentPitcherPanelTaskStatus=_pitcherPanelTask.Execute(aDeltaTime);
if(currentPitcherPanelTaskStatus==Task.Status.Succeeded){
_pitcherPanelTask=null;
}
}
if(_pitcherCalloutTask!=null){
Task.Status pitcherCalloutTaskStatus=_pitcherCalloutTask.Execute(aDeltaTime);
if(pitcherCalloutTaskStatus==Task.Status.Succeeded){
_pitcherCalloutTask=null;
}
}
if(_strikeOutWalkTask!=null){
Task.Status strikeOutWalkTaskStatus=_strikeOutWalkTask.Execute(aDeltaTime);
if(strikeOutWalkTaskStatus==Task.Status.Succeeded){
_strikeOutWalkTask=null;
}
}
if(_scoreUpdaterTask!=null){
Task.Status scoreUpdaterTaskStatus=_scoreUpdaterTask.Execute(aDeltaTime);
if(scoreUpdaterTaskStatus==Task.Status.Succeeded){
_scoreUpdaterTask=null;
}
}
if(_closeScoreUpdaterTask!=null){
Task.Status closeScoreUpdaterTaskStatus=_closeScoreUpdaterTask.Execute(aDeltaTime);
if(closeScoreUpdaterTaskStatus==Task.Status.Succeeded){
_closeScoreUpdaterTask=null;
}
}
if(_infieldFlyTask!=null){
Task.Status infieldFlyTaskStatus=_infieldFlyTask.Execute(aDeltaTime);
if(infieldFlyTaskStatus==Task.Status.Succeeded){
_infieldFlyTask=null;
}
}
// Home-run count-up, started by ShowScoreUpdater. For example, with a grand slam giving 4 pending
// runs and a home total of 7, the step delay is 2/4 = 0.5 s and the updater shows 4, 5, 6 and then
// 7 at 0.5 s intervals.
if(_updateCutsceneScore){
// Accumulates Unity's Time.deltaTime, not the aDeltaTime argument.
_currentScoreUpdateDelay+=Time.deltaTime;
if(_currentScoreUpdateDelay>=_scoreUpdateDelay){
int modifyTeamScore=0;
_homeRunScore--;
ManagerSingleton<AudioScripts>.Instance.ScoreUpdate.Play();
// Only the offense team's entry with the last flag set shows its total minus the runs still
// pending. Every other entry shows the real totals.
if(ManagerSingleton<BallGameModel>.Instance.GetOffenseSide()==TeamSide.Home){
modifyTeamScore=ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(TeamSide.Home)-_homeRunScore;
UIScreenFactory.HUDMenuViewInstance.SetUpdaterTeamRunScore((uint)modifyTeamScore,true,true);
UIScreenFactory.HUDMenuViewInstance.SetUpdaterTeamRunScore((uint)ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(TeamSide.Away),false,true);
UIScreenFactory.HUDMenuViewInstance.SetUpdaterTeamRunScore((uint)ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(TeamSide.Home),true,false);
UIScreenFactory.HUDMenuViewInstance.SetUpdaterTeamRunScore((uint)ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(TeamSide.Away),false,false);
}else{
modifyTeamScore=ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(TeamSide.Away)-_homeRunScore;
UIScreenFactory.HUDMenuViewInstance.SetUpdaterTeamRunScore((uint)ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(TeamSide.Home),true,true);
UIScreenFactory.HUDMenuViewInstance.SetUpdaterTeamRunScore((uint)modifyTeamScore,false,true);
UIScreenFactory.HUDMenuViewInstance.SetUpdaterTeamRunScore((uint)ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(TeamSide.Home),true,false);
UIScreenFactory.HUDMenuViewInstance.SetUpdaterTeamRunScore((uint)ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(TeamSide.Away),false,false);
}
// Once every run is counted, the count-up stops and the updater closes one second later.
if(_homeRunScore==0){
_updateCutsceneScore=false;
_scoreUpdateDelay=0f;
_currentScoreUpdateDelay=0f;
_closeScoreUpdaterTask=new TaskSequence(new Task[]{new TimerTask(kGameEventDelay,true),new DelegateTask(delegate{
OnUpdaterScoreTimerFinished();
})});
}else{
// Only the elapsed time resets; the per-step delay stays the same for the remaining runs.
_currentScoreUpdateDelay=0;
}
}
}
if(_onlineGameEventIsDisplayed){
_displayTimer-=aDeltaTime;
// Operator precedence groups this as (game not over and Bat camera) or Scoreboard camera. Either
// case zeroes the timer, so the banner hides on this frame.
if(!ManagerSingleton<BallGameModel>.Instance.IsGameOver&&ManagerSingleton<CameraManager>.Instance.CurrentMode==CameraMode.Bat||
 ManagerSingleton<CameraManager>.Instance.CurrentMode==CameraMode.Scoreboard){
_displayTimer=0;
}
if(_displayTimer<=0f){
UIScreenFactory.HUDMenuViewInstance.SetOnlineGameEventVisibility(false);
_onlineGameEventIsDisplayed=false;
}
}
// In the Fielding camera the mini-map is forced visible every frame, which overrides the hide in
// OnCameraModeChanged.
if(_basesVisibilityTracking){
UIScreenFactory.HUDMenuViewInstance.SetMiniMapVisibility(true,false);
}
if(ManagerSingleton<BallGameModel>.Instance.CurrentBatter!=null&&ManagerSingleton<BallGameModel>.Instance.CurrentBatter.BatterController!=null){
// When a new controller appears, the state handler moves off the old controller and onto the new
// one, and the bunt display starts again from Idle.
if(_cachedBatterController==null||_cachedBatterController!=ManagerSingleton<BallGameModel>.Instance.CurrentBatter.BatterController){
if(_cachedBatterController!=null){
_cachedBatterController.OnSetState-=OnSetBatterState;
}
_cachedBatterController=ManagerSingleton<BallGameModel>.Instance.CurrentBatter.BatterController;
UIScreenFactory.HUDMenuViewInstance.SetBuntState(BattingState.Idle);
ManagerSingleton<BallGameModel>.Instance.CurrentBatter.BatterController.OnSetState+=OnSetBatterState;
}
}
}
/// <summary>
/// Forces a disconnection forfeit only while the game is not over. The extra flag is true when the
/// main user's device is no longer signed in.
/// </summary>
protected void HandleForfeit(){
if(ManagerSingleton<BallGameModel>.Instance.GameOverType==BallGameModel.eGameOverType.GameIsNotOver){
ManagerSingleton<BallGameModel>.Instance.ForceForfeit(BallGameModel.eForfeitType.Disconnected,!Core.IsUserSignedIn((uint)ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device));
}
}
/// <summary>
/// Requests a popup-flow transition keyed by the popup type and runs it through the popup feedback
/// component, whose completion reaches OnPopupFeedback.
/// </summary>
protected void DisplayPopup(PopupTransitionMap.ePopupTransition popupType){
GFContextMgr.ContextTransition contextTransition=ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(1,(uint)popupType,Context.UserData);
(Context as MenuContext).PopupUserFeedbackComponent.RunTransition(contextTransition,popupType);
}
/// <summary>
/// For the disconnection popups, it ends the boot context and the pause menu flow, unpauses the
/// simulation and then applies the forfeit. For the unavailable friendly session popups, it ends
/// the same contexts and requests a transition on this component's context manager for the pressing
/// device.
/// </summary>
protected void OnPopupFeedback(PopupTransitionMap.ePopupTransition transitionId,PopupButtonData popupData,GameFramework.Device device){
switch(transitionId){
case PopupTransitionMap.ePopupTransition.UserLoseRankedSession:
case PopupTransitionMap.ePopupTransition.RankedSessionLostByOpponent:
case PopupTransitionMap.ePopupTransition.FriendlyDualDisconnectionInGame:
ManagerSingleton<BootManager>.Instance.ForceContextEnd();
ContextSystem.GetContextMgr<PauseMenuFlowContextMgr>().PreviousContextUid=0;
ContextSystem.GetContextMgr<PauseMenuFlowContextMgr>().RequestContextEnd();
ManagerSingleton<SimulationManager>.Instance.SetPause(false);
HandleForfeit();
break;
case PopupTransitionMap.ePopupTransition.FriendlySessionUnavailable:
case PopupTransitionMap.ePopupTransition.FriendlySessionUnavailableAutoDecline:
ManagerSingleton<BootManager>.Instance.ForceContextEnd();
ContextSystem.GetContextMgr<PauseMenuFlowContextMgr>().PreviousContextUid=0;
ContextSystem.GetContextMgr<PauseMenuFlowContextMgr>().RequestContextEnd();
ContextMgr.RequestContextTransition(4,0,device);
break;
}
}
/// <summary>
/// In exhibition games, losing input also opens the simulation's pause menu, and ReactivateInputs
/// closes it again.
/// </summary>
protected override void DeactivateInputs(){
base.DeactivateInputs();
if(GlobalData.GameSetup.GameMode==eGameMode.Exhibition){
ManagerSingleton<SimulationManager>.Instance.SetPauseMenu(true);
}
}
protected override void ReactivateInputs(){
base.ReactivateInputs();
if(GlobalData.GameSetup.GameMode==eGameMode.Exhibition){
ManagerSingleton<SimulationManager>.Instance.SetPauseMenu(false);
}
}
protected override void GenericConnectedToServer(){
base.GenericConnectedToServer();
}
void OnCutsceneCameraChange(bool aEnable){
UIScreenFactory.HUDMenuViewInstance.EnableHudCutscene(aEnable);
}
/// <summary>
/// A pickoff attempt hides the pitcher callout and all three runner callouts, as OnPitchStarted
/// does.
/// </summary>
void OnPickOffIntent(eThrowLocation loc){
UIScreenFactory.HUDMenuViewInstance.SetCurrentPitcherCalloutVisibility(false);
UIScreenFactory.HUDMenuViewInstance.SetFirstBaseRunnerCalloutVisibility(false);
UIScreenFactory.HUDMenuViewInstance.SetSecondBaseRunnerCalloutVisibility(false);
UIScreenFactory.HUDMenuViewInstance.SetThirdBaseRunnerCalloutVisibility(false);
}
/// <summary>
/// The cutoff button is only toggled while a fielder holds an unthrown ball. It is shown when a
/// cutoff fielder exists and hidden when the fielder is null.
/// </summary>
void OnFielderIsCutoff(Fielder fielder){
if(!ManagerSingleton<BallGameModel>.Instance.Baseball.IsThrown&&ManagerSingleton<BallGameModel>.Instance.Baseball.Owner!=null){
UIScreenFactory.HUDMenuViewInstance.SetCutoffButtonVisibility(fielder!=null);
}
}
/// <summary>
/// Every mode change hides the callouts, and _basesVisibilityTracking follows whether the new mode
/// is Fielding.
/// </summary>
void OnCameraModeChanged(CameraMode mode){
_basesVisibilityTracking=(mode==CameraMode.Fielding);
UIScreenFactory.HUDMenuViewInstance.SetCurrentPitcherCalloutVisibility(false);
UIScreenFactory.HUDMenuViewInstance.SetFirstBaseRunnerCalloutVisibility(false);
UIScreenFactory.HUDMenuViewInstance.SetSecondBaseRunnerCalloutVisibility(false);
UIScreenFactory.HUDMenuViewInstance.SetThirdBaseRunnerCalloutVisibility(false);
// Back to the batting view: it clears the strikeout hold, resets the score panel, hides the batter
// and pitcher panels and applies any fielder focus deferred by OnFocusedFielderChanged.
if(mode==CameraMode.Bat){
_recentStrikeout=false;
UIScreenFactory.HUDMenuViewInstance.SetScorePanelState(HUDVariables.eScorePanelState.Default);
UIScreenFactory.HUDMenuViewInstance.PlayScreenAnimation(HUDVariables.eAnimationControllerType.CurrentBatterPanel,HUDVariables.eAnimationList.Hidden);
UIScreenFactory.HUDMenuViewInstance.PlayScreenAnimation(HUDVariables.eAnimationControllerType.CurrentPitcherPanel,HUDVariables.eAnimationList.Hidden);
if(_currentFocusFielder!=null){
UIScreenFactory.HUDMenuViewInstance.SetFocusedFielder(_currentFocusFielder);
_currentFocusFielder=null;
}
UIScreenFactory.HUDMenuViewInstance.ToggleOffScreenCameraTracker(true);
UIScreenFactory.HUDMenuViewInstance.SetMinimapMobileInputVisibility(true,false);
}else if(mode==CameraMode.Scoreboard||mode==CameraMode.HomeRunSequence){
UIScreenFactory.HUDMenuViewInstance.HideAllControls();
UIScreenFactory.HUDMenuViewInstance.PlayScreenAnimation(HUDVariables.eAnimationControllerType.ScorePanel,HUDVariables.eAnimationList.Hidden);
UIScreenFactory.HUDMenuViewInstance.PlayScreenAnimation(HUDVariables.eAnimationControllerType.CurrentBatterPanel,HUDVariables.eAnimationList.Hidden);
UIScreenFactory.HUDMenuViewInstance.PlayScreenAnimation(HUDVariables.eAnimationControllerType.CurrentPitcherPanel,HUDVariables.eAnimationList.Hidden);
UIScreenFactory.HUDMenuViewInstance.ToggleOffScreenCameraTracker(false);
}else if(mode==CameraMode.Bat&&!ManagerSingleton<BallGameModel>.Instance.IsHomeRunSequencePlaying){
UIScreenFactory.HUDMenuViewInstance.SetScoreUpdaterVisibility(false,_justHitHomeRun);
UIScreenFactory.HUDMenuViewInstance.SetCurrentBatterInformationsVisibility(true);
UIScreenFactory.HUDMenuViewInstance.PlayScreenAnimation(HUDVariables.eAnimationControllerType.ScorePanel,HUDVariables.eAnimationList.ScorePanelIn);
UIScreenFactory.HUDMenuViewInstance.ToggleOffScreenCameraTracker(false);
}
// The scoreboard is visible only in Scoreboard mode. The mini-map is hidden in every mode except
// Bat, and in Fielding mode Run shows it again each frame.
SetHudScoreBoardVisibility(mode==CameraMode.Scoreboard);
if(mode!=CameraMode.Bat){
UIScreenFactory.HUDMenuViewInstance.SetMiniMapVisibility(false,false);
}
}
/// <summary>
/// Projects the four bases (indices 0 to 3) through the main camera. The result is false if any
/// base falls inside the 20-pixel border; on a 1920-wide screen, x must stay between 20 and 1900.
/// </summary>
bool AllBasesVisible(){
Camera aCamera=ManagerSingleton<CameraManager>.Instance.GetCamera(CameraManager.CameraInstance.Main);
Vector3 basePosition;
for(uint baseIndex=0;baseIndex<4;++baseIndex){
basePosition=aCamera.WorldToScreenPoint(ManagerSingleton<BallGameModel>.Instance.Bases[baseIndex].transform.position);
if(basePosition.x<kBaseDeltaPosition||
basePosition.x>Screen.width-kBaseDeltaPosition||
basePosition.y<kBaseDeltaPosition||
basePosition.y>Screen.height-kBaseDeltaPosition){
return false;
}
}
return true;
}
/// <summary>
/// The first base runner is shown in the right side camera and the third base runner in the left,
/// but only while fielding mode is off, unless a debug override forces either camera on.
/// </summary>
void UpdateFieldingMode(bool enabled){
bool visible=false;
// Precedence groups this as (runner on first and not fielding) or debug override.
visible=ManagerSingleton<BallGameModel>.Instance.IsRunnerAtLocation(eBaseType.ke_FirstBase)&&!enabled||firstBaseCameraAlwaysVisible;
SetRightSideCameraVisibility(visible);
visible=ManagerSingleton<BallGameModel>.Instance.IsRunnerAtLocation(eBaseType.ke_ThirdBase)&&!enabled||thirdBaseCameraAlwaysVisible;
SetLeftSideCameraVisibility(visible);
}
/// <summary>
/// The camera manager reports first and third base; third maps to the left view and first to the
/// right, matching the setters below.
/// </summary>
void OnSideCameraChange(bool first,bool third){
UIScreenFactory.HUDMenuViewInstance.SetLeftSideCameraVisibility(third);
UIScreenFactory.HUDMenuViewInstance.SetRightSideCameraVisibility(first);
}
void OnFieldingModeEnabled(bool enabled,float forceDelay){
UpdateFieldingMode(enabled);
}
/// <summary>
/// Updates the out count, and for every out except a strikeout queues a message chosen by how many
/// outs the play made. Strikeout text comes from OnStrikeCount instead.
/// </summary>
void OnOut(Runner runner,eOutType outType,int playOutCount){
UIScreenFactory.HUDMenuViewInstance.SetOutCount(ManagerSingleton<BallGameModel>.Instance.Outs);
if(outType!=eOutType.StrikeOut){
UILocalization.LocalizedMessage localizedMessage;
// One, two or three outs give Out, DoublePlay or TriplePlay. Any other count gives None.
switch(playOutCount){
case 1:
localizedMessage=UILocalization.LocalizedMessage.Out;
break;
case 2:
localizedMessage=UILocalization.LocalizedMessage.DoublePlay;
break;
case 3:
localizedMessage=UILocalization.LocalizedMessage.TriplePlay;
break;
default:
localizedMessage=UILocalization.LocalizedMessage.None;
break;
}
// The coroutine runs on GlobalData's component and waits until the previous out message has
// stopped playing.
ManagerSingleton<GlobalData>.Instance.StartCoroutine(DelayOutMessage(localizedMessage));
}
// The strikeout flag and the view's recent out type are updated for every out, strikeouts
// included.
_recentStrikeout=(outType==eOutType.StrikeOut);
UIScreenFactory.HUDMenuViewInstance.RecentOutType=outType;
}
void OnSafeCall(Runner runner,eBaseType baseType){
DisplayMessage(UILocalization.LocalizedMessage.Safe,GameEventLine.eEventLine1,kGameEventDelay);
}
/// <summary>
/// Updates both score panel totals at once. Runs on a home-run ball (outside Demo mode) are also
/// added to the pending count-up.
/// </summary>
void OnRuns(int qty){
if(ManagerSingleton<BallGameModel>.Instance.IsBallHomeRun&&ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode!=eGameMode.Demo){
_homeRunScore+=qty;
_justHitHomeRun=true;
}
UIScreenFactory.HUDMenuViewInstance.SetTeamRunScore((uint)ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(TeamSide.Home),true);
UIScreenFactory.HUDMenuViewInstance.SetTeamRunScore((uint)ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(TeamSide.Away),false);
UIScreenFactory.HUDMenuViewInstance.SetUpdaterAllTeamRunScore();
// Zero runs leave the step counter and updater alone. For example, one run from idle sets the
// counter to 0, so the updater closes after a single tick.
if(qty>0){
_moreRunsScored+=qty;
ShowScoreUpdater();
}
}
/// <summary>
/// Opens the home-run sequence popup on the main user's device, or with Device.Invalid when there
/// is no session or main user.
/// </summary>
void OnPlayHomeRunSequence(){
GameFramework.Device displayDevice=GameFramework.Device.Invalid;
if(ManagerSingleton<GlobalData>.Instance.Session!=null){
User mainUser=ManagerSingleton<GlobalData>.Instance.Session.MainUser;
if(mainUser!=null){
displayDevice=mainUser.Device;
}
}
ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(5,0,displayDevice);
}
void OnBallThrown(){
UIScreenFactory.HUDMenuViewInstance.SetCutoffButtonVisibility(false);
}
void OnStrikeCount(eStrikeCountChange strikeCountChange,bool foul,PitchData pitchData){
// Strikes is read from the at-bat after the model's update, so 3 means this pitch ended the
// at-bat.
uint strikes=ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.Strikes;
UILocalization.LocalizedMessage localizedMessage,localizedSpeedMessage;
string scorePanelPitchSpeed=string.Empty;
UILocalization.LocalizedMessage scorePanelPitchSpeedMetric=UILocalization.LocalizedMessage.MilesPerHour;
if(strikeCountChange!=eStrikeCountChange.None&&pitchData!=null){
// For example, a HUDSpeed of 92.6 rounds to "93 " with the miles-per-hour metric. With no count
// change or no pitch data, the speed is empty and the metric is None.
scorePanelPitchSpeed=string.Format("{0} ",Mathf.RoundToInt(pitchData.HUDSpeed));
}else{
scorePanelPitchSpeedMetric=UILocalization.LocalizedMessage.None;
}
switch(strikeCountChange){
case eStrikeCountChange.Ball:
localizedMessage=UILocalization.LocalizedMessage.Ball;
DisplayMessage(localizedMessage,GameEventLine.eEventLine1,kGameEventDelay);
DisplayMessage(scorePanelPitchSpeed,scorePanelPitchSpeedMetric,GameEventLine.eEventLine2,kGameEventDelay);
break;
case eStrikeCountChange.Strike:
if(foul){
localizedMessage=UILocalization.LocalizedMessage.Foul;
localizedSpeedMessage=(strikes==3)?UILocalization.LocalizedMessage.StrikeOut:UILocalization.LocalizedMessage.Strike;
if(strikes==3){
_strikeOutWalkTask=new TaskSequence(new Task[]{new TimerTask(kGameEventDelay,true),new DelegateTask(delegate{
OnOutTypeTextFinished();
})});
}
DisplayMessage(localizedSpeedMessage,GameEventLine.eEventLine2,kGameEventDelay);
}else{
DisplayMessage(scorePanelPitchSpeed,scorePanelPitchSpeedMetric,GameEventLine.eEventLine2,kGameEventDelay);
// A third strike sets the score panel to its strikeout state, shows Out one second later, and
// refreshes the panel box after three seconds.
if(strikes==3){
localizedMessage=UILocalization.LocalizedMessage.StrikeOut;
UIScreenFactory.HUDMenuViewInstance.SetScorePanelState(HUDVariables.eScorePanelState.StrikeOut);
_strikeOutWalkTask=new TaskSequence(new Task[]{new TimerTask(kGameEventDelay,true),new DelegateTask(delegate{
OnOutTypeTextFinished();
})});
_kBoxTask=new TaskSequence(new Task[]{new TimerTask(kKboxDelay,true),new DelegateTask(delegate{
OnStrikeOutTimerFinished();
})});
}else{
localizedMessage=UILocalization.LocalizedMessage.Strike;
}
}
DisplayMessage(localizedMessage,GameEventLine.eEventLine1,kGameEventDelay);
break;
case eStrikeCountChange.None:
if(foul){
localizedMessage=UILocalization.LocalizedMessage.Foul;
DisplayMessage(localizedMessage,GameEventLine.eEventLine1,kGameEventDelay);
}
break;
}
UIScreenFactory.HUDMenuViewInstance.SetPitchSpeed(scorePanelPitchSpeed,scorePanelPitchSpeedMetric);
// The timer is not restarted when one is pending. When it ends, OnPitchSpeedTimerFinished writes
// the ball and strike counts back.
if(_scorePanelPitchSpeedTask==null){
_scorePanelPitchSpeedTask=new TaskSequence(new Task[]{new TimerTask(kPitchSpeedTextDelay,true),new DelegateTask(delegate{
OnPitchSpeedTimerFinished();
})});
}
}
/// <summary>
/// Leaves the game on the main user's device, or with Device.Invalid when there is no session or
/// user.
/// </summary>
void OnLeaveGame(){
GameFramework.Device displayDevice=GameFramework.Device.Invalid;
if(ManagerSingleton<GlobalData>.Instance.Session!=null){
User mainUser=ManagerSingleton<GlobalData>.Instance.Session.MainUser;
if(mainUser!=null){
displayDevice=mainUser.Device;
}
}
// A connected ranked game records NormalGameOver before stopping the match, so the disconnection
// check in Run sees a recorded status and shows no popup.
if(ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode==eGameMode.Ranked&&MultiplayerManager.IsConnected){
GlobalData.DisconnectionStatus=GlobalData.eDisconnectionStatus.NormalGameOver;
ManagerSingleton<MultiplayerManager>.Instance.StopRankedMatch();
}
ContextSystem.GetContextMgr<GameFlowContextMgr>().RequestContextTransition(64,0,displayDevice);
}
/// <summary>
/// Clears the catch and focus state, hides the cutoff button, refreshes the batter for a new at-bat
/// and the pitcher for a new half-inning, then shows the score panel and the runner side cameras.
/// </summary>
void OnPlayReset(bool newHalfInning,bool newBatter){
_ballHasBeenCaught=false;
_currentFocusFielder=null;
UIScreenFactory.HUDMenuViewInstance.SetFocusedFielder(null);
UIScreenFactory.HUDMenuViewInstance.SetCutoffButtonVisibility(false);
_newHalfInningOnLastPlayReset=newHalfInning;
if(newBatter){
OnBatterSubstitution();
// After a strikeout the old count stays up until the K box timer. Otherwise the count is zeroed
// and any pending speed display is dropped.
if(!_recentStrikeout){
UIScreenFactory.HUDMenuViewInstance.SetBatterBallScore(00);
UIScreenFactory.HUDMenuViewInstance.SetBatterStrikeScore(00);
_scorePanelPitchSpeedTask=null;
UIScreenFactory.HUDMenuViewInstance.UpdateBatterBallStrikeScore();
}
}
_walkOrHBP=false;
UIScreenFactory.HUDMenuViewInstance.SetBattingOrPitchingMobileInputVisibility(true);
// A new half-inning shows the pitcher panel for 4 seconds and also sets the flag that
// OnPlayStarted uses to show it again.
if(newHalfInning){
SetCurrentPitcherInformations();
UIScreenFactory.HUDMenuViewInstance.SetCurrentPitcherInformationsVisibility(true);
_pitcherPanelTask=new TaskSequence(new Task[]{new TimerTask(kPitcherPanelDelay,true),new DelegateTask(delegate{
OnPitcherTimerFinished();
})});
}
UIScreenFactory.HUDMenuViewInstance.SetScorePanelVisibility(true);
UIScreenFactory.HUDMenuViewInstance.UpdateScorePanelBox();
UpdateFieldingMode(false);
}
/// <summary>
/// Rebuilds the HUD for a resumed game. The ball and strike counts come from the saved at-bat info
/// instead of zero, and the pitcher panel is always shown for 4 seconds.
/// </summary>
void OnRestoreInProgressGame(){
_ballHasBeenCaught=false;
_currentFocusFielder=null;
UIScreenFactory.HUDMenuViewInstance.SetFocusedFielder(null);
if(_walkOrHBP){
UIScreenFactory.HUDMenuViewInstance.SetScorePanelState(HUDVariables.eScorePanelState.Bases);
}
OnBatterSubstitution();
if(!_recentStrikeout){
UIScreenFactory.HUDMenuViewInstance.SetBatterBallScore(ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveGameInProgress.AtBatInfo.AtBatBalls);
UIScreenFactory.HUDMenuViewInstance.SetBatterStrikeScore(ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveGameInProgress.AtBatInfo.AtBatStrikes);
_scorePanelPitchSpeedTask=null;
UIScreenFactory.HUDMenuViewInstance.UpdateBatterBallStrikeScore();
}
_walkOrHBP=false;
UIScreenFactory.HUDMenuViewInstance.SetBattingOrPitchingMobileInputVisibility(true);
SetCurrentPitcherInformations();
UIScreenFactory.HUDMenuViewInstance.SetCurrentPitcherInformationsVisibility(true);
_pitcherPanelTask=new TaskSequence(new Task[]{new TimerTask(kPitcherPanelDelay,true),new DelegateTask(delegate{
OnPitcherTimerFinished();
})});
UpdateFieldingMode(false);
}
/// <summary>
/// In ranked games it warns the defense when its automatic pitches reached the trigger and it was
/// on offense at the last pitch. For example, with a trigger of 3 and a count of 3, the warning
/// shows.
/// </summary>
void OnPlayStarted(){
GameSetup gameSetup=ManagerSingleton<GlobalData>.Instance.GameSetup;
if(gameSetup.GameMode==eGameMode.Ranked){
PlayingUser user=gameSetup.GetPlayingUserDefense();
int automaticPitchCount=gameSetup.GetUserAutomaticPitchNumber(user);
if(automaticPitchCount>=ManagerSingleton<BallGameModel>.Instance.RankConstants.AutomaticPitchWarningTrigger&&gameSetup.GetOffenseOnLastPitch(user)){
OnAutomaticPitchWarning();
}
// The offense-on-last-pitch mark is cleared on every ranked play, so the warning shows at most
// once per switch to defense.
gameSetup.SetOffenseOnLastPitch(user,false);
}
// Shows the pitcher panel again at the first play of a new half-inning, then clears the flag so it
// happens only once.
if(_newHalfInningOnLastPlayReset){
SetCurrentPitcherInformations();
UIScreenFactory.HUDMenuViewInstance.SetCurrentPitcherInformationsVisibility(true);
_pitcherPanelTask=new TaskSequence(new Task[]{new TimerTask(kPitcherPanelDelay,true),new DelegateTask(delegate{
OnPitcherTimerFinished();
})});
_newHalfInningOnLastPlayReset=false;
}
}
void OnOffenseEvent(eOffenseEvent offenseEvent,Runner runner,uint runnersOnBase){
UILocalization.LocalizedMessage localizedMessageCode=UILocalization.LocalizedMessage.None;
switch(offenseEvent){
case eOffenseEvent.GroundRuleDouble:
localizedMessageCode=UILocalization.LocalizedMessage.GroundRuleDouble;
break;
case eOffenseEvent.Walk:
localizedMessageCode=UILocalization.LocalizedMessage.Ball;
_strikeOutWalkTask=new TaskSequence(new Task[]{new TimerTask(kGameEventDelay,true),new DelegateTask(delegate{
OnWalkTextFinished();
})});
_walkOrHBP=true;
break;
case eOffenseEvent.HitByPitch:
// A hit-by-pitch counts only when the batter did not swing; otherwise no message appears and the
// flag stays unchanged.
if(!ManagerSingleton<BallGameModel>.Instance.CurrentBatter.Swung){
localizedMessageCode=UILocalization.LocalizedMessage.HitByPitch;
_walkOrHBP=true;
}
break;
default:
localizedMessageCode=UILocalization.LocalizedMessage.None;
break;
}
// Connected multiplayer players who are not network observers send the event, the runner count and
// the swing flag to the other peers, with false when there is no current batter.
if(IsMultiplayer&&!ManagerSingleton<CameraManager>.Instance.IsNetworkObserver&&MultiplayerManager.IsConnected){
if(ManagerSingleton<BallGameModel>.Instance.CurrentBatter!=null){
ManagerSingleton<MultiplayerManager>.Instance.SendRPC("OnOffenseEventUpdate",RPCMode.Others,new object[]{(int)offenseEvent,(int)runnersOnBase,ManagerSingleton<BallGameModel>.Instance.CurrentBatter.Swung});
}else{
ManagerSingleton<MultiplayerManager>.Instance.SendRPC("OnOffenseEventUpdate",RPCMode.Others,new object[]{(int)offenseEvent,(int)runnersOnBase,false});
}
}
if(localizedMessageCode!=UILocalization.LocalizedMessage.None){
DisplayMessage(localizedMessageCode,GameEventLine.eEventLine1,kGameEventDelay);
}
// A walk or hit-by-pitch runs UpdateFieldingMode with fielding on, which hides both side cameras
// unless a debug override is set.
if(offenseEvent==eOffenseEvent.HitByPitch||offenseEvent==eOffenseEvent.Walk){
UpdateFieldingMode(true);
}
}
/// <summary>
/// RPC receiver on other peers. It applies the same walk and hit-by-pitch rules as OnOffenseEvent
/// but only sets _walkOrHBP, showing no message.
/// </summary>
public void OnOffenseEventUpdate(int offenseEvent,int runnersOnBase,bool hasBatterSwung){
switch(offenseEvent){
case(int)eOffenseEvent.Walk:
_walkOrHBP=true;
break;
case(int)eOffenseEvent.HitByPitch:
if(!hasBatterSwung){
_walkOrHBP=true;
}
break;
}
}
/// <summary>
/// An overthrow in the Fielding camera shows the mini-map input and the change-fielder button.
/// </summary>
void OnOverthrow(eThrowLocation throwLocation,Vector3 ballVelocity){
if(_basesVisibilityTracking){
UIScreenFactory.HUDMenuViewInstance.SetMinimapMobileInputVisibility(true,true);
UIScreenFactory.HUDMenuViewInstance.SetChangeFielderButtonVisibility(true);
}
}
/// <summary>
/// Marks the catch and, unless the half-inning is over, shows the mini-map input in the Fielding
/// camera.
/// </summary>
void OnBallCaught(Fielder ballCatcher,CatchInfo catchInfo){
_ballHasBeenCaught=true;
if(!_inningHasEnded){
if(_basesVisibilityTracking){
UIScreenFactory.HUDMenuViewInstance.SetMinimapMobileInputVisibility(true,true);
}
// A catch by an outfielder with a cutoff fielder available offers the cutoff button, but only when
// the catcher is not AI controlled.
bool succeedRelay=!ballCatcher.IsInfielder()&&ManagerSingleton<BallGameModel>.Instance.GetCutoffFielder()!=null;
if(succeedRelay&&!ballCatcher.FielderController.AiMode){
UIScreenFactory.HUDMenuViewInstance.SetCutoffButtonVisibility(true);
}
}
}
void OnCutsceneEvent(eCutsceneEvent cutsceneEvent,float delay,bool isGranSlam){
UILocalization.LocalizedMessage localizedMessageCode=UILocalization.LocalizedMessage.None;
switch(cutsceneEvent){
case eCutsceneEvent.HomeRun:
if(isGranSlam){
localizedMessageCode=UILocalization.LocalizedMessage.GrandSlam;
}else{
localizedMessageCode=UILocalization.LocalizedMessage.Homerun;
}
if(localizedMessageCode!=UILocalization.LocalizedMessage.None){
DisplayCutsceneEvent(localizedMessageCode,delay);
}
UIScreenFactory.HUDMenuViewInstance.SetTeamRunScore((uint)ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(TeamSide.Home),true);
UIScreenFactory.HUDMenuViewInstance.SetTeamRunScore((uint)ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(TeamSide.Away),false);
if(_homeRunScore>0){
ShowScoreUpdater();
}
break;
default:
localizedMessageCode=UILocalization.LocalizedMessage.None;
break;
}
}
/// <summary>
/// Refreshes the batter panel, passing the substitution flag, and the bunt control side for the
/// batter's handedness.
/// </summary>
void OnBatterSubstitution(){
SetCurrentBatterInformations(true);
SetCurrentBatterInformationsSide();
}
/// <summary>
/// A forced substitution changes nothing on the HUD. Any other substitution shows the new pitcher
/// for 4 seconds and refreshes the bunt side.
/// </summary>
void OnPitcherSubstitution(bool forcedSubstitution){
if(!forcedSubstitution){
SetCurrentPitcherInformations();
UIScreenFactory.HUDMenuViewInstance.SetCurrentPitcherInformationsVisibility(true);
_pitcherPanelTask=new TaskSequence(new Task[]{new TimerTask(kPitcherPanelDelay,true),new DelegateTask(delegate{
OnPitcherTimerFinished();
})});
SetCurrentBatterInformationsSide();
}
}
void OnPitchStarted(){
UIScreenFactory.HUDMenuViewInstance.SetCurrentPitcherCalloutVisibility(false);
UIScreenFactory.HUDMenuViewInstance.SetFirstBaseRunnerCalloutVisibility(false);
UIScreenFactory.HUDMenuViewInstance.SetSecondBaseRunnerCalloutVisibility(false);
UIScreenFactory.HUDMenuViewInstance.SetThirdBaseRunnerCalloutVisibility(false);
}
/// <summary>
/// Ending a half-inning hides the mini-map, clears the strikeout hold and turns off both side
/// cameras.
/// </summary>
void OnHalfInningOver(){
_inningHasEnded=true;
UIScreenFactory.HUDMenuViewInstance.SetMiniMapVisibility(false,false);
_recentStrikeout=false;
SetRightSideCameraVisibility(false);
SetLeftSideCameraVisibility(false);
SetCutsceneCameraVisibility(false);
}
void OnHalfInningChanged(){
_inningHasEnded=false;
UIScreenFactory.HUDMenuViewInstance.SetOutCount(ManagerSingleton<BallGameModel>.Instance.Outs);
// Inning is zero-based in the model, so 0 is displayed as inning 1. The flag tells the view
// whether it is the top half.
UIScreenFactory.HUDMenuViewInstance.SetInningCount((uint)(ManagerSingleton<BallGameModel>.Instance.Inning+1),ManagerSingleton<BallGameModel>.Instance.InningSide==InningSide.Top);
}
void SetHudScoreBoardVisibility(bool isVisible){
UIScreenFactory.HUDMenuViewInstance.SetScoreBoardVisibility(isVisible);
}
/// <summary>
/// Ranked forfeits explain the ending first. Every game over then hides the mini-map and its input,
/// and hides the score updater after 1.5 seconds.
/// </summary>
void OnGameOver(TeamSide side,BallGameModel.eForfeitType forfeitType){
if(GlobalData.GameSetup.GameMode==eGameMode.Ranked&&forfeitType!=BallGameModel.eForfeitType.NotForfeit){
DisplayExplainingForfeitEnding(side,forfeitType);
}
UIScreenFactory.HUDMenuViewInstance.SetMiniMapVisibility(false,false);
UIScreenFactory.HUDMenuViewInstance.SetMinimapMobileInputVisibility(false,false);
ManagerSingleton<GlobalData>.Instance.StartCoroutine(DelayHideScoreUpdater());
}
// The outro over, the final score shows; leaving it ends the game with the post-game stats.
void OnOutroDone(){
ManagerSingleton<BallGameModel>.Instance.RPC_HudView_ShowEndOfGameScoreboard();
}
/// <summary>
/// Moves to post-game stats on the HUD's primary device.
/// </summary>
void OnGameFinished(){
ContextSystem.GetContextMgr<GameFlowContextMgr>().RequestContextTransition((uint)GameFlowContextMgr.ContextUid.ePostGameStatsContext,(uint)GFContextMgr.ContextUid.Invalid,UIScreenFactory.HUDMenuViewInstance.PrimaryDevice);
}
/// <summary>
/// Disconnection forfeits show nothing here. Other forfeit types set the two banner messages, mark
/// the losing side, and show the banner for the forfeit display time, counted down in Run.
/// </summary>
public void DisplayExplainingForfeitEnding(TeamSide winningSide,BallGameModel.eForfeitType forfeitType){
if(forfeitType!=BallGameModel.eForfeitType.Disconnected){
UILocalization.LocalizedMessage awayMessage=UILocalization.LocalizedMessage.None;
UILocalization.LocalizedMessage homeMessage=UILocalization.LocalizedMessage.None;
// The side that forfeited is the side that did not win.
TeamSide forfeitTeamSide=(winningSide==TeamSide.Away)?TeamSide.Home:TeamSide.Away;
if(forfeitType==BallGameModel.eForfeitType.ExceedAutomaticPitchLimit){
// The first message is a win when the winner is the offense side, and the second is a win when the
// winner is the defense side. If the forfeit type matches neither branch, both messages stay None.
awayMessage=(winningSide==ManagerSingleton<BallGameModel>.Instance.GetOffenseSide())?UILocalization.LocalizedMessage.OpponentForfeitWin:UILocalization.LocalizedMessage.OpponentForfeitLoss;
homeMessage=(winningSide==ManagerSingleton<BallGameModel>.Instance.GetDefenseSide())?UILocalization.LocalizedMessage.OpponentForfeitWin:UILocalization.LocalizedMessage.OpponentForfeitLoss;
}
if(forfeitType==BallGameModel.eForfeitType.ExceedPauseTimerLimit){
awayMessage=(winningSide==ManagerSingleton<BallGameModel>.Instance.GetOffenseSide())?UILocalization.LocalizedMessage.ExceedTimerForfeitWin:UILocalization.LocalizedMessage.ExceedTimerForfeitLoss;
homeMessage=(winningSide==ManagerSingleton<BallGameModel>.Instance.GetDefenseSide())?UILocalization.LocalizedMessage.ExceedTimerForfeitWin:UILocalization.LocalizedMessage.ExceedTimerForfeitLoss;
}
UIScreenFactory.HUDMenuViewInstance.SetOnlineGameEventMessage(awayMessage,homeMessage,forfeitTeamSide);
UIScreenFactory.HUDMenuViewInstance.SetOnlineGameEventVisibility(true);
_displayTimer=ManagerSingleton<BallGameModel>.Instance.RankConstants.ForfeitMessageDisplayTime;
_onlineGameEventIsDisplayed=true;
}
}
/// <summary>
/// Runs as a coroutine from OnGameOver and hides the updater after kPitchSpeedTextDelay seconds.
/// </summary>
IEnumerator DelayHideScoreUpdater(){
yield return new WaitForSeconds(kPitchSpeedTextDelay);
UIScreenFactory.HUDMenuViewInstance.SetScoreUpdaterVisibility(false,false);
}
void OnInfieldFly(){
DisplayMessage(UILocalization.LocalizedMessage.InFieldFly,GameEventLine.eEventLine1,kGameEventDelay);
_infieldFlyTask=new TaskSequence(new Task[]{new TimerTask(kGameEventDelay,true),new DelegateTask(delegate{
OnOutTypeTextFinished();
})});
}
/// <summary>
/// Shows the auto-pitch warning for the defense team side and lets Run hide it after the configured
/// time.
/// </summary>
void OnAutomaticPitchWarning(){
UIScreenFactory.HUDMenuViewInstance.SetOnlineGameEventMessage(UILocalization.LocalizedMessage.AutoPitchWarning,ManagerSingleton<GlobalData>.Instance.GameSetup.GetDefenseTeamSide());
UIScreenFactory.HUDMenuViewInstance.SetOnlineGameEventVisibility(true);
_displayTimer=ManagerSingleton<BallGameModel>.Instance.RankConstants.AutopitchingWarningDisplayTime;
_onlineGameEventIsDisplayed=true;
}
/// <summary>
/// The right side camera follows first base and the left follows third base.
/// </summary>
void SetRightSideCameraVisibility(bool isVisible){
ManagerSingleton<CameraManager>.Instance.SetSideCameraActive(eThrowLocation.ke_FirstBase,isVisible);
}
void SetLeftSideCameraVisibility(bool isVisible){
ManagerSingleton<CameraManager>.Instance.SetSideCameraActive(eThrowLocation.ke_ThirdBase,isVisible);
}
void SetCutsceneCameraVisibility(bool isVisible){
}
/// <summary>
/// Ignored when the fielder is null or the defense user is AI. In the Bat camera the focus applies
/// now; otherwise it waits in _currentFocusFielder until the camera returns to Bat.
/// </summary>
void OnFocusedFielderChanged(Player fielder){
if(fielder!=null&&ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserDefense().Device!=GameFramework.Device.Ai){
if(ManagerSingleton<CameraManager>.Instance.CurrentMode==CameraMode.Bat){
UIScreenFactory.HUDMenuViewInstance.SetFocusedFielder(fielder);
}else{
_currentFocusFielder=fielder;
}
}
}
/// <summary>
/// Fills the team colours, names and logos on the score panel, the scoreboard and all four
/// score-updater entries, then the current runs, inning and outs.
/// </summary>
void InitScorePanel(){
GameSetup setup=GlobalData.GameSetup;
eTeam homeTeam=setup.GetTeam(TeamSide.Home);
eTeam awayTeam=setup.GetTeam(TeamSide.Away);
CYVERATeamInfo awayInfo=ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(awayTeam);
CYVERATeamInfo homeInfo=ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(homeTeam);
UIScreenFactory.HUDMenuViewInstance.SetScorePanelTeams(homeInfo.Color,homeTeam,homeInfo.Abbreviation,true);
UIScreenFactory.HUDMenuViewInstance.SetScorePanelTeams(awayInfo.Color,awayTeam,awayInfo.Abbreviation,false);
// Scoreboard icons are looked up from the upper-cased abbreviation, so "abc" becomes
// "HighResTeamIcons/ABC".
UIScreenFactory.HUDMenuViewInstance.SetScoreBoardTeams(homeInfo.Color,"HighResTeamIcons/"+homeInfo.Abbreviation.ToUpper(),homeInfo.Abbreviation,true);
UIScreenFactory.HUDMenuViewInstance.SetScoreBoardTeams(awayInfo.Color,"HighResTeamIcons/"+awayInfo.Abbreviation.ToUpper(),awayInfo.Abbreviation,false);
// The updater has entries for both teams under each value of the last flag, and all four get the
// same small logo path.
UIScreenFactory.HUDMenuViewInstance.SetScoreUpdaterTeams(homeInfo.Color,UIConfig.TeamLogoPrefixPath+homeInfo.Abbreviation+UIConfig.TeamSmallLogoSuffixPath,homeInfo.Abbreviation,true,false);
UIScreenFactory.HUDMenuViewInstance.SetScoreUpdaterTeams(awayInfo.Color,UIConfig.TeamLogoPrefixPath+awayInfo.Abbreviation+UIConfig.TeamSmallLogoSuffixPath,awayInfo.Abbreviation,false,false);
UIScreenFactory.HUDMenuViewInstance.SetScoreUpdaterTeams(homeInfo.Color,UIConfig.TeamLogoPrefixPath+homeInfo.Abbreviation+UIConfig.TeamSmallLogoSuffixPath,homeInfo.Abbreviation,true,true);
UIScreenFactory.HUDMenuViewInstance.SetScoreUpdaterTeams(awayInfo.Color,UIConfig.TeamLogoPrefixPath+awayInfo.Abbreviation+UIConfig.TeamSmallLogoSuffixPath,awayInfo.Abbreviation,false,true);
UIScreenFactory.HUDMenuViewInstance.SetTeamRunScore((uint)ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(TeamSide.Home),true);
UIScreenFactory.HUDMenuViewInstance.SetTeamRunScore((uint)ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(TeamSide.Away),false);
UIScreenFactory.HUDMenuViewInstance.SetInningCount((uint)(ManagerSingleton<BallGameModel>.Instance.Inning+1),ManagerSingleton<BallGameModel>.Instance.InningSide==InningSide.Top);
UIScreenFactory.HUDMenuViewInstance.SetOutCount(ManagerSingleton<BallGameModel>.Instance.Outs);
}
void InitCurrentBatterPanel(){
UIScreenFactory.HUDMenuViewInstance.SetCurrentBatterInformationsVisibility(false);
}
/// <summary>
/// The mini-map starts hidden; its runner markers are created here once per Enter.
/// </summary>
void InitMiniMap(){
UIScreenFactory.HUDMenuViewInstance.SetMiniMapVisibility(false,false);
UIScreenFactory.HUDMenuViewInstance.CreateMiniMapRunners();
}
void DisplayCutsceneEvent(UILocalization.LocalizedMessage msg,float delayBeforeHiding){
UIScreenFactory.HUDMenuViewInstance.SetCutsceneEventText(msg);
UIScreenFactory.HUDMenuViewInstance.EnableCutsceneEventText(true);
_gameEventTasks[(int)GameEventLine.eEventLine0]=new TaskSequence(new Task[]{new TimerTask(delayBeforeHiding-kGameEventDelay,true),new DelegateTask(delegate{
OnCutsceneEventTimerFinished();
})});
}
void OnCutsceneEventTimerFinished(){
// The view may be gone when the timer fires, so the hide is skipped in that case.
if(UIScreenFactory.HUDMenuViewInstance!=null){
UIScreenFactory.HUDMenuViewInstance.EnableCutsceneEventText(false);
}
}
void OnAchievementNotifierFinished(){
UIScreenFactory.HUDMenuViewInstance.SetAchievementVisibility(false,eTeam.None);
}
void DisplayMessage(UILocalization.LocalizedMessage msg,GameEventLine gameEventLine,float delayBeforeHiding){
DisplayMessage(string.Empty,msg,gameEventLine,delayBeforeHiding);
}
/// <summary>
/// Sets the text and shows the line, then replaces that line's timer. A newer message therefore
/// restarts the hide countdown instead of being cut short by the older one.
/// </summary>
void DisplayMessage(string prefixData,UILocalization.LocalizedMessage msg,GameEventLine gameEventLine,float delayBeforeHiding){
UIScreenFactory.HUDMenuViewInstance.SetGameEventMessage(prefixData,msg,gameEventLine);
UIScreenFactory.HUDMenuViewInstance.SetGameEventVisibility(true,gameEventLine);
_gameEventTasks[(int)gameEventLine]=new TaskSequence(new Task[]{new TimerTask(delayBeforeHiding,true),new DelegateTask(delegate{
OnGameEventTimerFinished(gameEventLine);
})});
}
void DisplayOnlineMessage(UILocalization.LocalizedMessage msg,float delayBeforeHiding){
UIScreenFactory.HUDMenuViewInstance.SetOnlineGameEventMessage(msg,TeamSide.None);
UIScreenFactory.HUDMenuViewInstance.SetOnlineGameEventVisibility(true);
_onlineGameEventTasks=new TaskSequence(new Task[]{new TimerTask(delayBeforeHiding,true),new DelegateTask(delegate{
OnOnlineGameEventTimerFinished();
})});
}
void OnGameEventTimerFinished(GameEventLine gameEventLine){
UIScreenFactory.HUDMenuViewInstance.SetGameEventVisibility(false,gameEventLine);
}
void OnOnlineGameEventTimerFinished(){
UIScreenFactory.HUDMenuViewInstance.SetOnlineGameEventVisibility(false);
}
/// <summary>
/// Refreshes the score panel box and releases the strikeout hold that kept the old count on a new
/// batter.
/// </summary>
void OnStrikeOutTimerFinished(){
UIScreenFactory.HUDMenuViewInstance.UpdateScorePanelBox();
_recentStrikeout=false;
}
/// <summary>
/// Hides the pitcher panel only while focused. Focus re-arms the timer, so the panel still hides
/// after returning.
/// </summary>
void OnPitcherTimerFinished(){
if(FocusStatus==GFContextFocusStatus.eFocused){
UIScreenFactory.HUDMenuViewInstance.SetCurrentPitcherInformationsVisibility(false);
}
}
/// <summary>
/// Hides all four callouts only while focused.
/// </summary>
void OnPitcherCalloutTimerFinished(){
if(FocusStatus==GFContextFocusStatus.eFocused){
UIScreenFactory.HUDMenuViewInstance.SetCurrentPitcherCalloutVisibility(false);
UIScreenFactory.HUDMenuViewInstance.SetFirstBaseRunnerCalloutVisibility(false);
UIScreenFactory.HUDMenuViewInstance.SetSecondBaseRunnerCalloutVisibility(false);
UIScreenFactory.HUDMenuViewInstance.SetThirdBaseRunnerCalloutVisibility(false);
}
}
void UpdatePitcherCalloutPosition(){
UIScreenFactory.HUDMenuViewInstance.SetPitcherCalloutPosition();
}
/// <summary>
/// One updater step: plays the score sound and refreshes the totals. When the counter reaches 0,
/// the updater closes after 2 seconds; otherwise the next step is scheduled after 1 second. The
/// counter is lowered after the check.
/// </summary>
void OnUpdaterTimerFinished(){
ManagerSingleton<AudioScripts>.Instance.ScoreUpdate.Play();
UIScreenFactory.HUDMenuViewInstance.SetUpdaterAllTeamRunScore();
if(_moreRunsScored==0){
_closeScoreUpdaterTask=new TaskSequence(new Task[]{new TimerTask(kTopScorePanelDelay,true),new DelegateTask(delegate{
OnUpdaterScoreTimerFinished();
})});
}else{
_scoreUpdaterTask=new TaskSequence(new Task[]{new TimerTask(kGameEventDelay,true),new DelegateTask(delegate{
OnUpdaterTimerFinished();
})});
}
_moreRunsScored--;
}
/// <summary>
/// Hides the updater and returns the step counter to idle. After a home run, it also clears the
/// home-run flag and the pending count.
/// </summary>
void OnUpdaterScoreTimerFinished(){
UIScreenFactory.HUDMenuViewInstance.SetScoreUpdaterVisibility(false,_justHitHomeRun);
if(_justHitHomeRun){
_justHitHomeRun=false;
_homeRunScore=0;
}
_moreRunsScored=-1;
}
void OnOutTypeTextFinished(){
DisplayMessage(UILocalization.LocalizedMessage.Out,GameEventLine.eEventLine1,kGameEventDelay);
}
void OnWalkTextFinished(){
DisplayMessage(UILocalization.LocalizedMessage.Walk,GameEventLine.eEventLine1,kGameEventDelay);
}
/// <summary>
/// Writes the current count back over the pitch speed when the timer ends, skipping the update if
/// there is no at-bat.
/// </summary>
void OnPitchSpeedTimerFinished(){
if(ManagerSingleton<BallGameModel>.Instance.CurrentAtBat!=null){
UIScreenFactory.HUDMenuViewInstance.SetBatterBallScore(ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.Balls);
UIScreenFactory.HUDMenuViewInstance.SetBatterStrikeScore(ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.Strikes);
}
}
/// <summary>
/// Builds the batter panel from the current lineup entry: name, position, team colour, batting
/// order slot, a season stat line chosen by game mode, and a summary of today's at-bats.
/// </summary>
void SetCurrentBatterInformations(bool batterSubsCalled=false){
GameSetup gameSetup=GlobalData.GameSetup;
LineupCard.BatterEntry currentBatter=ManagerSingleton<BallGameModel>.Instance.GetCurrentBatterEntry();
PlayerData playerData=currentBatter.PlayerData;
// Uses the first character of the first name, so FirstName must not be empty; a name split as
// "John" and "Smith" shows "J. Smith".
string batterName=playerData.FirstName[0]+". "+playerData.LastName;
string batterPosition=playerData.NaturalPosition.GetPositionShortName();
TeamSide batterTeamSide=ManagerSingleton<BallGameModel>.Instance.GetOffenseSide();
int currentBattingPos=ManagerSingleton<BallGameModel>.Instance.GetTeamBatterIndex(batterTeamSide);
eTeam team=gameSetup.GetTeam(batterTeamSide);
Color batterTeamColor=ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(team).Color;
UIScreenFactory.HUDMenuViewInstance.SetBuntState(BattingState.Idle);
// Defaults to ".000" with zero home runs and steals when no stats are found.
string battingAverage=".000";
int hr=0,sb=0;
int playerId=playerData.Id;
bool playerGamesWatched=false;
string batterStatLabel=string.Empty;
switch(gameSetup.GameMode){
case eGameMode.Franchise:
bool isAllStar=false;
bool franchiseIsPostseason=false;
PlayerStats tmp=null;
eTeam activeTeam=team;
// On an all-star team, stats come from the player's own club, and today's game is not merged in
// below.
if(activeTeam.IsAllStar()){
isAllStar=true;
activeTeam=playerData.Team;
}
Franchise franchise=ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise;
// A completed regular season means postseason play. Postseason stats are used from the
// championship series on, or in the division series after its first game, and only if the player
// has batted in the postseason.
if(franchise.CurrentSeason.Completed){
PostseasonSeries currentSeries=franchise.CurrentSeason.Postseason.GetUserSeries();
PlayerStats postSeasonPlayerStats=franchise.CurrentSeason.Postseason.GetPlayoffTeamPlayerStatsForTeam(activeTeam).GetPlayerStatsRecord(playerId);
if(currentSeries.Level>=ePostseasonLevel.ChampionshipSeries||
(currentSeries.Level==ePostseasonLevel.DivisionSeries&&currentSeries.GamesPlayed>=1)){
if(postSeasonPlayerStats.BatterGames>0){
franchiseIsPostseason=true;
}else{
franchiseIsPostseason=false;
}
}else{
franchiseIsPostseason=false;
}
if(franchiseIsPostseason){
batterStatLabel=UILocalization.kPostSeasonTitle;
tmp=postSeasonPlayerStats;
playerGamesWatched=true;
}else{
batterStatLabel=UILocalization.kSeasonLabel;
tmp=franchise.CurrentSeason.GetTeamPlayerStatsForTeam(activeTeam).GetPlayerStatsRecord(playerId);
playerGamesWatched=false;
}
}else{
// During the regular season, current stats are used when the player has games. Otherwise last
// season's stats are used, or the base ratings when only one season has been played.
tmp=franchise.CurrentSeason.GetTeamPlayerStatsForTeam(activeTeam).GetPlayerStatsRecord(playerId);
if(tmp.BatterGames==0){
playerGamesWatched=false;
batterStatLabel=UILocalization.kLastSeason;
if(franchise.SeasonsPlayed>1){
// Last season's year is kCurrentYear + SeasonsPlayed - 2, so with three seasons played the lookup
// uses kCurrentYear + 1.
int realYear=Franchise.kCurrentYear+franchise.SeasonsPlayed-2;
tmp=franchise.GetYearlyTeamPlayerStatsForTeam(activeTeam,realYear).GetPlayerStatsRecord(playerId);
}else{
tmp=null;
float batAvg=playerData.BattingStats.GetStat(eStats.Avg,true);
battingAverage=batAvg.ToString("#.000");
hr=(int)playerData.BattingStats.GetStat(eStats.HR,true);
sb=(int)playerData.BattingStats.GetStat(eStats.SB,true);
}
}else{
playerGamesWatched=true;
batterStatLabel=UILocalization.kSeasonLabel;
}
}
if(tmp!=null){
PlayerStats statsToUse;
// When the player has games this season, a fresh record combines those stats with today's game
// stats; otherwise the stored record is used as is.
if(playerGamesWatched&&!isAllStar){
statsToUse=new PlayerStats();
statsToUse.InitRecord(playerId,tmp.MaxStamina);
statsToUse.UpdatePlayerStats(tmp);
statsToUse.UpdatePlayerStats(gameSetup.GetTeamPlayerStats(batterTeamSide).GetPlayerStatsRecord(playerId));
}else{
statsToUse=tmp;
}
battingAverage=statsToUse.GetAVGasString();
hr=statsToUse.HomeRuns;
sb=statsToUse.StolenBases;
}
break;
// Standalone postseason uses the same series rule as franchise mode. Without postseason games it
// falls back to the base ratings, still labelled as season stats.
case eGameMode.Postseason:
bool postseasonIsPostseason=false;
PlayerStats tmpPostseason=null;
PostseasonSeries currentPostseasonSeries=ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.GetUserSeries();
PlayerStats postSeasonGameAllPlayerStats=ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.GetPlayoffTeamPlayerStatsForTeam(team).GetPlayerStatsRecord(playerId);
if(currentPostseasonSeries.Level>=ePostseasonLevel.ChampionshipSeries||
(currentPostseasonSeries.Level==ePostseasonLevel.DivisionSeries&&currentPostseasonSeries.GamesPlayed>=1)){
if(postSeasonGameAllPlayerStats.BatterGames>0){
postseasonIsPostseason=true;
}else{
postseasonIsPostseason=false;
}
}else{
postseasonIsPostseason=false;
}
if(postseasonIsPostseason){
batterStatLabel=UILocalization.kPostSeasonTitle;
tmpPostseason=postSeasonGameAllPlayerStats;
}else{
batterStatLabel=UILocalization.kSeasonLabel;
tmpPostseason=null;
}
if(tmpPostseason!=null){
PlayerStats statsToUsePostseason=new PlayerStats();
statsToUsePostseason.InitRecord(playerId,tmpPostseason.MaxStamina);
statsToUsePostseason.UpdatePlayerStats(tmpPostseason);
statsToUsePostseason.UpdatePlayerStats(gameSetup.GetTeamPlayerStats(batterTeamSide).GetPlayerStatsRecord(playerId));
battingAverage=statsToUsePostseason.GetAVGasString();
hr=statsToUsePostseason.HomeRuns;
sb=statsToUsePostseason.StolenBases;
}else{
float batAvgPostseason=playerData.BattingStats.GetStat(eStats.Avg,true);
battingAverage=batAvgPostseason.ToString("#.000");
hr=(int)playerData.BattingStats.GetStat(eStats.HR,true);
sb=(int)playerData.BattingStats.GetStat(eStats.SB,true);
}
break;
default:
// The "#.000" format drops the leading zero, so 0.2871 shows as ".287".
battingAverage=playerData.BattingStats.GetStat(eStats.Avg,true).ToString("#.000");
hr=(int)playerData.BattingStats.GetStat(eStats.HR,true);
sb=(int)playerData.BattingStats.GetStat(eStats.SB,true);
batterStatLabel=UILocalization.kLastSeason;
break;
}
// Loads the small head picture for the batter's roster type.
Texture2D playerSprite=ManagerSingleton<TeamAssets>.Instance.GetPlayerPicture(playerId,gameSetup.GetRosterType(batterTeamSide),TeamAssets.ePlayerHeadSize.Small);
bool batterHasPreviousAtBat=false;
string previousAtBatValues=string.Empty;
// Returning batters get "hits - at bats" for today, such as "2 - 3", followed by up to two stat
// tags in eBattingStatPriority order.
if(!currentBatter.FirstAtBat){
batterHasPreviousAtBat=true;
PlayerStats gameAllPlayerStats=gameSetup.GetTeamPlayerStats(batterTeamSide).GetPlayerStatsRecord(playerId);
previousAtBatValues=gameAllPlayerStats.Hits+" - "+gameAllPlayerStats.AtBats;
int todaysHrs=gameAllPlayerStats.HomeRuns;
int statsAdded=0;
for(int statLine=(int)eBattingStatPriority.HomeRun;statLine<(int)eBattingStatPriority.Count;++statLine){
string statStringValue=string.Empty;
switch((eBattingStatPriority)statLine){
case eBattingStatPriority.HomeRun:
if(gameAllPlayerStats.HomeRuns>0){
// Counts above one are prefixed with the number; a single occurrence shows the label alone.
if(gameAllPlayerStats.HomeRuns>1){
statStringValue=gameAllPlayerStats.HomeRuns+" "+UILocalization.kBatterStatsHr;
}else{
statStringValue=UILocalization.kBatterStatsHr;
}
}
break;
case eBattingStatPriority.RBI:
// RBI and runs are listed only when they exceed today's home runs, but the full total is shown.
// For example, 1 home run, 3 RBI and 1 double give "2 - 3 | HR | 3 RBI", where the tags are the
// localized labels and the double is cut by the two-tag limit.
if(gameAllPlayerStats.RunsBattedIn>todaysHrs){
if(gameAllPlayerStats.RunsBattedIn>1){
statStringValue=gameAllPlayerStats.RunsBattedIn+" "+UILocalization.kPlayerStatsRunsBattedIn;
}else{
statStringValue=UILocalization.kPlayerStatsRunsBattedIn;
}
}
break;
case eBattingStatPriority.Triple:
if(gameAllPlayerStats.Triples>0){
if(gameAllPlayerStats.Triples>1){
statStringValue=gameAllPlayerStats.Triples+" "+UILocalization.kPlayerStatsTriples;
}else{
statStringValue=UILocalization.kPlayerStatsTriples;
}
}
break;
case eBattingStatPriority.Double:
if(gameAllPlayerStats.Doubles>0){
if(gameAllPlayerStats.Doubles>1){
statStringValue=gameAllPlayerStats.Doubles+" "+UILocalization.kPlayerStatsDoubles;
}else{
statStringValue=UILocalization.kPlayerStatsDoubles;
}
}
break;
case eBattingStatPriority.Run:
if(gameAllPlayerStats.Runs>todaysHrs){
if(gameAllPlayerStats.Runs>1){
statStringValue=gameAllPlayerStats.Runs+" "+UILocalization.kPlayerStatsRuns;
}else{
statStringValue=UILocalization.kPlayerStatsRuns;
}
}
break;
case eBattingStatPriority.SB:
if(gameAllPlayerStats.StolenBases>0){
if(gameAllPlayerStats.StolenBases>1){
statStringValue=gameAllPlayerStats.StolenBases+" "+UILocalization.kPlayerStatsStolenBases;
}else{
statStringValue=UILocalization.kPlayerStatsStolenBases;
}
}
break;
case eBattingStatPriority.HBP:
if(gameAllPlayerStats.HitByPitch>0){
if(gameAllPlayerStats.HitByPitch>1){
statStringValue=gameAllPlayerStats.HitByPitch+" "+UILocalization.kBatterStatsHBP;
}else{
statStringValue=UILocalization.kBatterStatsHBP;
}
}
break;
case eBattingStatPriority.BB:
if(gameAllPlayerStats.Walks>0){
if(gameAllPlayerStats.Walks>1){
statStringValue=gameAllPlayerStats.Walks+" "+UILocalization.kPlayerStatsBaseOnBalls;
}else{
statStringValue=UILocalization.kPlayerStatsBaseOnBalls;
}
}
break;
case eBattingStatPriority.SO:
if(gameAllPlayerStats.StrikeOuts>0){
if(gameAllPlayerStats.StrikeOuts>1){
statStringValue=gameAllPlayerStats.StrikeOuts+" "+UILocalization.kPlayerStatsStrikeOut;
}else{
statStringValue=UILocalization.kPlayerStatsStrikeOut;
}
}
break;
}
if(statStringValue!=string.Empty){
previousAtBatValues+=" | "+statStringValue;
++statsAdded;
}
// Stops after the second tag.
if(statsAdded>=2){
break;
}
}
}
// Only the first call with the substitution flag passes the extra true argument; the field is not
// reset by Clean, so this happens once per component instance.
if(!_setBatterInfoFirstTime&&batterSubsCalled){
_setBatterInfoFirstTime=true;
UIScreenFactory.HUDMenuViewInstance.SetCurrentBatterInformations(batterName,batterPosition,playerSprite,battingAverage,hr,sb,batterTeamColor,currentBattingPos,batterHasPreviousAtBat,previousAtBatValues,batterStatLabel,true);
}else{
UIScreenFactory.HUDMenuViewInstance.SetCurrentBatterInformations(batterName,batterPosition,playerSprite,battingAverage,hr,sb,batterTeamColor,currentBattingPos,batterHasPreviousAtBat,previousAtBatValues,batterStatLabel);
}
Runner currentRunner=ManagerSingleton<BallGameModel>.Instance.CurrentBatter;
if(currentRunner!=null){
// Runner trackers update for the current batter except on a multiplayer network observer.
if(!IsMultiplayer||!ManagerSingleton<BallGameModel>.Instance.IsNetworkObserver){
UIScreenFactory.HUDMenuViewInstance.UpdateRunnerTrackers(currentRunner);
}
}
}
/// <summary>
/// Mirrors the cached batter controller's state into the bunt display.
/// </summary>
void OnSetBatterState(BattingState state){
UIScreenFactory.HUDMenuViewInstance.SetBuntState(state);
}
/// <summary>
/// Builds the pitcher panel in the same way as the batter panel: ERA, WHIP and strikeouts chosen by
/// game mode, with franchise all-star, postseason and last-season rules based on pitcher games.
/// </summary>
void SetCurrentPitcherInformations(){
GameSetup gameSetup=GlobalData.GameSetup;
PlayerData pitcherData=ManagerSingleton<BallGameModel>.Instance.GetCurrentPitcher();
string pitcherName=pitcherData.FirstName[0]+". "+pitcherData.LastName;
string pitcherPosition=pitcherData.NaturalPosition.GetPositionShortName();
int playerId=pitcherData.Id;
TeamSide pitcherTeamSide=ManagerSingleton<BallGameModel>.Instance.GetDefenseSide();
eRosterType rosterType=ManagerSingleton<GlobalData>.Instance.GameSetup.GetRosterType(pitcherTeamSide);
Texture2D pitcherSprite=ManagerSingleton<TeamAssets>.Instance.GetPlayerPicture(playerId,rosterType,TeamAssets.ePlayerHeadSize.Small);
eTeam team=gameSetup.GetTeam(pitcherTeamSide);
// Defaults to "0.00" ERA and WHIP with zero strikeouts.
string pitcherERA="0.00";
string pitcherWHIP="0.00";
int strikeOuts=0;
bool playerGamesWatched=false;
switch(gameSetup.GameMode){
case eGameMode.Franchise:
bool isAllStar=false;
bool franchiseIsPostseason=false;
PlayerStats tmp=null;
eTeam activeTeam=team;
if(activeTeam.IsAllStar()){
isAllStar=true;
activeTeam=pitcherData.Team;
}
Franchise franchise=ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise;
if(franchise.CurrentSeason.Completed){
PostseasonSeries currentSeries=franchise.CurrentSeason.Postseason.GetUserSeries();
PlayerStats postSeasonPlayerStats=franchise.CurrentSeason.Postseason.GetPlayoffTeamPlayerStatsForTeam(activeTeam).GetPlayerStatsRecord(playerId);
if(currentSeries.Level>=ePostseasonLevel.ChampionshipSeries||
(currentSeries.Level==ePostseasonLevel.DivisionSeries&&currentSeries.GamesPlayed>=1)){
if(postSeasonPlayerStats.PitcherGames>0){
franchiseIsPostseason=true;
}else{
franchiseIsPostseason=false;
}
}else{
franchiseIsPostseason=false;
}
if(franchiseIsPostseason){
tmp=postSeasonPlayerStats;
playerGamesWatched=true;
}else{
tmp=franchise.CurrentSeason.GetTeamPlayerStatsForTeam(activeTeam).GetPlayerStatsRecord(playerId);
playerGamesWatched=false;
}
}else{
tmp=franchise.CurrentSeason.GetTeamPlayerStatsForTeam(activeTeam).GetPlayerStatsRecord(playerId);
if(tmp.PitcherGames==0){
playerGamesWatched=false;
if(franchise.SeasonsPlayed>1){
int realYear=Franchise.kCurrentYear+franchise.SeasonsPlayed-2;
tmp=franchise.GetYearlyTeamPlayerStatsForTeam(activeTeam,realYear).GetPlayerStatsRecord(playerId);
}else{
tmp=null;
// Base ratings use the "0.00" format, so an ERA of 3.456 shows as "3.46".
float pitcherEra=pitcherData.PitchingStats.GetStat(eStats.ERA,true);
pitcherERA=pitcherEra.ToString("0.00");
float pitcherWhip=pitcherData.PitchingStats.GetStat(eStats.WHIP,true);
pitcherWHIP=pitcherWhip.ToString("0.00");
strikeOuts=(int)pitcherData.PitchingStats.GetStat(eStats.SO,true);
}
}else{
playerGamesWatched=true;
}
}
if(tmp!=null){
PlayerStats statsToUse;
if(playerGamesWatched&&!isAllStar){
statsToUse=new PlayerStats();
statsToUse.InitRecord(playerId,tmp.MaxStamina);
statsToUse.UpdatePlayerStats(tmp);
statsToUse.UpdatePlayerStats(gameSetup.GetTeamPlayerStats(pitcherTeamSide).GetPlayerStatsRecord(playerId));
}else{
statsToUse=tmp;
}
pitcherERA=statsToUse.GetERAasString();
pitcherWHIP=statsToUse.GetWHIPasString();
strikeOuts=statsToUse.StrikeOutsThrown;
}
break;
case eGameMode.Postseason:
bool postseasonIsPostseason=false;
PlayerStats tmpPostseason=null;
PostseasonSeries currentPostseasonSeries=ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.GetUserSeries();
PlayerStats postSeasonGameAllPlayerStats=ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.GetPlayoffTeamPlayerStatsForTeam(team).GetPlayerStatsRecord(playerId);
if(currentPostseasonSeries.Level>=ePostseasonLevel.ChampionshipSeries||
(currentPostseasonSeries.Level==ePostseasonLevel.DivisionSeries&&currentPostseasonSeries.GamesPlayed>=1)){
if(postSeasonGameAllPlayerStats.PitcherGames>0){
postseasonIsPostseason=true;
}else{
postseasonIsPostseason=false;
}
}else{
postseasonIsPostseason=false;
}
if(postseasonIsPostseason){
tmpPostseason=postSeasonGameAllPlayerStats;
}else{
tmpPostseason=null;
}
if(tmpPostseason!=null){
PlayerStats statsToUsePostseason=new PlayerStats();
statsToUsePostseason.InitRecord(playerId,tmpPostseason.MaxStamina);
statsToUsePostseason.UpdatePlayerStats(tmpPostseason);
statsToUsePostseason.UpdatePlayerStats(gameSetup.GetTeamPlayerStats(pitcherTeamSide).GetPlayerStatsRecord(playerId));
pitcherERA=statsToUsePostseason.GetERAasString();
pitcherWHIP=statsToUsePostseason.GetWHIPasString();
strikeOuts=statsToUsePostseason.StrikeOutsThrown;
}else{
float pitcherEra=pitcherData.PitchingStats.GetStat(eStats.ERA,true);
pitcherERA=pitcherEra.ToString("0.00");
float pitcherWhip=pitcherData.PitchingStats.GetStat(eStats.WHIP,true);
pitcherWHIP=pitcherWhip.ToString("0.00");
strikeOuts=(int)pitcherData.PitchingStats.GetStat(eStats.SO,true);
}
break;
default:
pitcherERA=pitcherData.PitchingStats.GetStat(eStats.ERA,true).ToString("0.00");
pitcherWHIP=pitcherData.PitchingStats.GetStat(eStats.WHIP,true).ToString("0.00");
strikeOuts=(int)pitcherData.PitchingStats.GetStat(eStats.SO,true);
break;
}
Color awayCharacterColor;
// The panel colour is the pitching team's colour: home while the home team pitches, away
// otherwise.
if(ManagerSingleton<BallGameModel>.Instance.IsHomeTeamPitching()){
awayCharacterColor=ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(gameSetup.GetTeam(TeamSide.Home)).Color;
}else{
awayCharacterColor=ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(gameSetup.GetTeam(TeamSide.Away)).Color;
}
UIScreenFactory.HUDMenuViewInstance.SetCurrentPitcherInformations(awayCharacterColor,pitcherName,pitcherPosition,pitcherSprite,pitcherERA,strikeOuts,pitcherWHIP);
}
/// <summary>
/// The callout shows the current pitcher's name with the stamina and maximum stamina from the
/// lineup entry's game data.
/// </summary>
void SetPitcherCalloutInformation(){
PlayerData pitcherData=ManagerSingleton<BallGameModel>.Instance.GetCurrentPitcher();
string pitcherName=pitcherData.FirstName[0]+". "+pitcherData.LastName;
LineupCard.PitcherEntry currentPitcher=ManagerSingleton<BallGameModel>.Instance.GetCurrentPitcherEntry();
UIScreenFactory.HUDMenuViewInstance.SetPitcherCalloutInformation(pitcherName,currentPitcher.GameData.MaxStamina,currentPitcher.GameData.Stamina);
}
/// <summary>
/// Expects a runner on first. The caller checks IsRunnerAtLocation first, because the runner is
/// dereferenced without a null check.
/// </summary>
void SetFirstBaseRunnerCalloutInformation(){
Runner firstBase=GetBaseRunner(eBaseType.ke_FirstBase);
string runnerName=firstBase.PlayerData.FirstName[0]+". "+firstBase.PlayerData.LastName;
float runnerSpeed=firstBase.PlayerData.BattingStats.GetStat(eStats.Speed,true);
// The runner's speed rating is passed for both value arguments.
UIScreenFactory.HUDMenuViewInstance.SetFirstBaseRunnerCalloutInformation(runnerName,runnerSpeed,runnerSpeed);
}
void SetSecondBaseRunnerCalloutInformation(){
Runner secondBase=GetBaseRunner(eBaseType.ke_SecondBase);
string runnerName=secondBase.PlayerData.FirstName[0]+". "+secondBase.PlayerData.LastName;
float runnerSpeed=secondBase.PlayerData.BattingStats.GetStat(eStats.Speed,true);
UIScreenFactory.HUDMenuViewInstance.SetSecondBaseRunnerCalloutInformation(runnerName,runnerSpeed,runnerSpeed);
}
void SetThirdBaseRunnerCalloutInformation(){
Runner thirdBase=GetBaseRunner(eBaseType.ke_ThirdBase);
string runnerName=thirdBase.PlayerData.FirstName[0]+". "+thirdBase.PlayerData.LastName;
float runnerSpeed=thirdBase.PlayerData.BattingStats.GetStat(eStats.Speed,true);
UIScreenFactory.HUDMenuViewInstance.SetThirdBaseRunnerCalloutInformation(runnerName,runnerSpeed,runnerSpeed);
}
/// <summary>
/// Returns whatever the runner collection holds at that base.
/// </summary>
Runner GetBaseRunner(eBaseType baseType){
Runner firstBaseRunner=ManagerSingleton<BallGameModel>.Instance.RunnerCollection.GetRunnerAtBase(baseType);
return firstBaseRunner;
}
/// <summary>
/// Reports the HUD view's primary device as this context's device.
/// </summary>
protected override GameFramework.Device GetDevice(){
return UIScreenFactory.HUDMenuViewInstance.PrimaryDevice;
}
/// <summary>
/// The bunt controls face the side given by the current at-bat's batting hand.
/// </summary>
void SetCurrentBatterInformationsSide(){
UIScreenFactory.HUDMenuViewInstance.SetBuntControlSide(ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.BattingRightHanded);
}
/// <summary>
/// A home run starts the per-frame count-up with kTopScorePanelDelay split per run; for example, 2
/// runs step every second. Other scoring steps the updater after 1 second. Either way, the updater
/// shows unless the camera is in Scoreboard mode.
/// </summary>
void ShowScoreUpdater(){
if(_justHitHomeRun){
_scoreUpdateDelay=kTopScorePanelDelay/_homeRunScore;
_currentScoreUpdateDelay=0;
_updateCutsceneScore=true;
}else{
_scoreUpdaterTask=new TaskSequence(new Task[]{new TimerTask(kGameEventDelay,true),new DelegateTask(delegate{
OnUpdaterTimerFinished();
})});
}
UIScreenFactory.HUDMenuViewInstance.SetScoreUpdaterVisibility(ManagerSingleton<CameraManager>.Instance.CurrentMode!=CameraMode.Scoreboard,_justHitHomeRun);
}
/// <summary>
/// Handles HUD view requests to show the pitcher panel or the pitcher and runner callouts, and the
/// request to leave the post-game scoreboard.
/// </summary>
void OnUICallback(UIEventID eventId,object obj){
switch(eventId){
case UIEventID.ePitcherPanelDisplay:
SetCurrentPitcherInformations();
GameSetup gameSetup=ManagerSingleton<GlobalData>.Instance.GameSetup;
GameFramework.Device humanDevice=gameSetup.GetUser(TeamSide.Home).Device;
GameFramework.Device aiDevice=gameSetup.GetUser(TeamSide.Away).Device;
if(ManagerSingleton<CameraManager>.Instance.CurrentMode==CameraMode.Bat){
// The event data is the focus of the player who asked. It must match the home or away user's
// device, and the panel shows only in the Bat camera, for 4 seconds.
if((UIScreenView.ePlayerFocus)obj==(UIScreenView.ePlayerFocus)humanDevice||(UIScreenView.ePlayerFocus)obj==(UIScreenView.ePlayerFocus)aiDevice){
UIScreenFactory.HUDMenuViewInstance.SetCurrentPitcherInformationsVisibility(true);
_pitcherPanelTask=new TaskSequence(new Task[]{new TimerTask(kPitcherPanelDelay,true),new DelegateTask(delegate{
OnPitcherTimerFinished();
})});
}
}
break;
case UIEventID.ePitcherCalloutDisplay:
// Opening the callouts closes the pitcher panel and cancels its hide timer.
UIScreenFactory.HUDMenuViewInstance.SetCurrentPitcherInformationsVisibility(false);
_pitcherPanelTask=null;
SetPitcherCalloutInformation();
Fielder pitcher=ManagerSingleton<BallGameModel>.Instance.FielderCollection.Get(eDefensePosition.ke_Pitcher);
if(pitcher!=null){
GameSetup gameSetupTmp=ManagerSingleton<GlobalData>.Instance.GameSetup;
GameFramework.Device humanDeviceTmp=gameSetupTmp.GetUser(TeamSide.Home).Device;
GameFramework.Device aiDeviceTmp=gameSetupTmp.GetUser(TeamSide.Away).Device;
bool pitcherHasBall=pitcher.HasBall;
// A network observer treats the pitcher as holding the ball.
if(ManagerSingleton<BallGameModel>.Instance.IsNetworkObserver){
pitcherHasBall=true;
}
// Callouts show only while the pitcher holds the ball and is neither pitching nor throwing, in the
// Bat camera, for a home or away user's request. Each runner callout appears only for an occupied
// base.
if(!pitcher.IsPitching&&!pitcher.ThrowingToLocation&&
pitcherHasBall&&
ManagerSingleton<CameraManager>.Instance.CurrentMode==CameraMode.Bat){
if((UIScreenView.ePlayerFocus)obj==(UIScreenView.ePlayerFocus)humanDeviceTmp||(UIScreenView.ePlayerFocus)obj==(UIScreenView.ePlayerFocus)aiDeviceTmp){
UIScreenFactory.HUDMenuViewInstance.SetCurrentPitcherCalloutVisibility(true);
if(ManagerSingleton<BallGameModel>.Instance.IsRunnerAtLocation(eBaseType.ke_FirstBase)){
SetFirstBaseRunnerCalloutInformation();
UIScreenFactory.HUDMenuViewInstance.SetFirstBaseRunnerCalloutVisibility(true);
}
if(ManagerSingleton<BallGameModel>.Instance.IsRunnerAtLocation(eBaseType.ke_SecondBase)){
SetSecondBaseRunnerCalloutInformation();
UIScreenFactory.HUDMenuViewInstance.SetSecondBaseRunnerCalloutVisibility(true);
}
if(ManagerSingleton<BallGameModel>.Instance.IsRunnerAtLocation(eBaseType.ke_ThirdBase)){
SetThirdBaseRunnerCalloutInformation();
UIScreenFactory.HUDMenuViewInstance.SetThirdBaseRunnerCalloutVisibility(true);
}
// For kPitcherCalloutDelay seconds the callout position is updated through the timed task, and
// then all callouts are hidden.
_pitcherCalloutTask=new TaskSequence(new Task[]{new TimedDelegateTask(kPitcherCalloutDelay,delegate{
UpdatePitcherCalloutPosition();
}),new DelegateTask(delegate{
OnPitcherCalloutTimerFinished();
})});
}
}
}
break;
case UIEventID.eLeavePostGameScoreboard:
// Leaving the post-game scoreboard dispatches the model's game-finished event, which this
// component handles in OnGameFinished.
ManagerSingleton<BallGameModel>.Instance.DispatchGameFinished();
break;
}
}
IEnumerator DelayOutMessage(UILocalization.LocalizedMessage message){
while(UIScreenFactory.HUDMenuViewInstance.OutMessageIsPlaying){
yield return new WaitForEndOfFrame();
// Stops without showing anything if the HUD view is gone while waiting.
if(UIScreenFactory.HUDMenuViewInstance==null){
yield break;
}
}
DisplayMessage(message,GameEventLine.eEventLine1,kGameEventDelay);
UIScreenFactory.HUDMenuViewInstance.OutMessageIsPlaying=true;
}
#region debug
/// <summary>
/// Debug toggle that forces the first base side camera on or off, then reapplies fielding mode with
/// the model's current flag.
/// </summary>
[DebugMenuInvoke("No name")]
void ToggleFirstBaseCamera(){
firstBaseCameraAlwaysVisible=!firstBaseCameraAlwaysVisible;
UpdateFieldingMode(ManagerSingleton<BallGameModel>.Instance.FieldingMode);
}
/// <summary>
/// Debug toggle for the third base side camera, reapplied the same way.
/// </summary>
[DebugMenuInvoke("No name")]
void ToggleThirdBaseCamera(){
thirdBaseCameraAlwaysVisible=!thirdBaseCameraAlwaysVisible;
UpdateFieldingMode(ManagerSingleton<BallGameModel>.Instance.FieldingMode);
}
/// <summary>
/// Debug command that hides the whole HUD view.
/// </summary>
[DebugMenuInvoke("No name")]
void HideHUD(){
UIScreenFactory.HUDMenuViewInstance.SetHudVisibility(false);
}
/// <summary>
/// Debug command that shows the whole HUD view again.
/// </summary>
[DebugMenuInvoke("No name")]
void ShowHUD(){
UIScreenFactory.HUDMenuViewInstance.SetHudVisibility(true);
}
#endregion
}
}
