/*
 * Builds, tears down and resets the ball game's on-field objects, and passes game events on to
 * listeners. Resets and restores start in multiplayer barrier callbacks. These queue objects for
 * destruction and ask PlayerFactory for runners, fielders, umpires, ball, bases and bat drop.
 * OnObjectsCreatedBarrier and its coroutine then fill in player data, and the ObjectsCreated
 * barrier lets OnObjectsCreated build dispatchers and register simulation objects. The shared
 * IsCreating and IsDestroying flags decide whether the creation or the destruction callback raises
 * the next ready barrier, and ready barriers chain into ResetAnimationsThenEverythingElse. The
 * Dispatch methods set play state such as pickoff, foul and throw target before raising the
 * matching events.
 */
using System; using System.Collections; using System.Collections.Generic; using UnityEngine; using GameFramework; using GameFramework.debug;
using System.Linq;namespace Game{public partial class BallGameModel : ManagerSingleton<BallGameModel>,IStateSyncedObject {
public bool IsCreating {get;private set;}
public bool IsDestroying {get;private set;}
public bool IsRestoringInProgressGame {get;private set;}
private void OnResetPlayBarrier(object o)
{
// IsCreating is raised before destruction starts, so OnDestructionCompleted does not raise a ready
// barrier while creation is still pending; HandleObjectsCreation clears it again if nothing needs
// creating.
ResetPlayBarrierData BarrierData = (ResetPlayBarrierData)o;IsCreating = true;
SetupNewHalfInning = BarrierData.NewHalfInning;
SetupNewBatter = BarrierData.NewBatter;
// With gameEnd false, only inactive runners are dropped, plus ball, fielders and umpires when a
// half-inning begins.
HandleObjectsDestruction(false,SetupNewHalfInning);
IsNetworkObserver = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserOffense().Device == Device.LocalUserCount;
// Fresh network view IDs are only generated when a new half-inning replaces the fielders, umpires
// and ball.
if(SetupNewHalfInning && IsMultiplayer)
{GenerateNetworkViewIDs();}
HandleObjectsCreation(false,SetupNewHalfInning,SetupNewBatter);
// When the factory has no creation in flight, the ready barrier is raised here; otherwise the
// creation callbacks raise it later.
if(!ManagerSingleton<PlayerFactory>.Instance.IsActive)
{MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.ResetReady,OnResetReadyBarrier);}
}
private void OnRestoreGameInProgressBarrier(object o)
{
// A restore always creates runners for a fresh at-bat but keeps the existing fielders, umpires and
// ball.
SetupNewHalfInning = false;SetupNewBatter = true;
HandleObjectsDestruction(false,false);
IsNetworkObserver = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserOffense().Device == Device.LocalUserCount;
HandleObjectCreationOnContinue();
if(!ManagerSingleton<PlayerFactory>.Instance.IsActive)
{MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.RestoreGameInProgressReady,OnRestoreGameInProgressReadyBarrier);}
}
/// <summary>
/// Only acts when both named scene objects exist: it hides the main camera's Sky child and raises
/// its far clip plane to 5000 units.
/// </summary>
private void TempSkyboxActivator()
{
GameObject skysphere = GameObject.Find("SkySphere");
GameObject nym_full = GameObject.Find("NYM_Full");
if (skysphere != null && nym_full != null)
{
// 1) de-activate skybox for minor-league field - kill render order, stop rendering
// 2) bump camera view distance limit
GameObject sessionCameras = GameObject.Find("SimulationCameras(Clone)");
GameObject mainCam = sessionCameras.transform.FindChild("MainCamera").gameObject;
GameObject sky = mainCam.transform.FindChild("Sky").gameObject;
sky.SetActive(false);
Camera camComponent = mainCam.GetComponent<Camera>();
camComponent.farClipPlane = 5000.0f;
}
}
/// <summary>
/// Each type is added at most once per call, so Dictionary.Add cannot hit a duplicate key. Counts
/// are fixed: 1 runner per new batter; 4 umpires, 9 fielders and 1 ball per half-inning; 4 bases
/// and 1 bat drop per new game.
/// </summary>
private void HandleObjectsCreation(bool newGame, bool newHalfInning, bool newBatter)
{
Dictionary<Type,CreationInfo> creationData = new Dictionary<Type,CreationInfo>();
// True when the offense user's device equals Device.LocalUserCount; the negation is passed to each
// per-play CreationInfo, while bases and bat drop always get true.
bool isHost = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserOffense().Device == Device.LocalUserCount;
if(newBatter) {creationData.Add(typeof(Runner), new CreationInfo(typeof(Runner),1,!isHost));}
if(newHalfInning)
{
creationData.Add(typeof(Umpire), new CreationInfo(typeof(Umpire),4,!isHost));
creationData.Add(typeof(Fielder), new CreationInfo(typeof(Fielder),9,!isHost));
creationData.Add(typeof(Baseball), new CreationInfo(typeof(Baseball),1,!isHost));
}
if(newGame)
{
creationData.Add(typeof(Base),new CreationInfo(typeof(Base),4,true));
creationData.Add(typeof(BaseballBatDrop),new CreationInfo(typeof(BaseballBatDrop),1,true));
TempSkyboxActivator(); // needs special casing for minor-league use to de-activate skybox and other tweaks for rendering
}
// An empty request skips the factory, so no OnObjectsCreatedBarrier callback arrives and
// IsCreating has to be cleared here.
if(creationData.Count > 0) {ManagerSingleton<PlayerFactory>.Instance.CreateInstances(transform,creationData,OnObjectsCreatedBarrier);}
else {IsCreating = false;}
}
/// <summary>
/// Counts active runners other than the batter who stand on first or second and returns true once
/// two are found. Runners on first and second give true; first and third give false.
/// </summary>
public bool NeedToRestrictThirdBaseman()
{

int numBaserunners = 0;
foreach (Runner r in this.RunnerCollection.ActiveRunnersWithoutBatter)
{
if (r.CurrentBase.BaseType == eBaseType.ke_FirstBase || r.CurrentBase.BaseType == eBaseType.ke_SecondBase)
{
numBaserunners++;
}
if (numBaserunners >= 2)
return true;
}
return false;
}
/// <summary>
/// Exhibition, Friendly and Ranked modes never show a special logo, and a null season shows none
/// either.
/// </summary>
private void SetFieldLogos(eTeam homeTeam, eTeam awayTeam)
{
GameSetup gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;
if(gameSetup.GameMode == eGameMode.Exhibition || gameSetup.GameMode == eGameMode.Friendly || gameSetup.GameMode == eGameMode.Ranked){
return;
}
//Opening day logo:
FieldLogos fieldLogos = FindObjectOfType(typeof(FieldLogos)) as FieldLogos;
if(fieldLogos == null){
Debug.Log ("field logo cannot be found for BallGameModel");	
return;
}
SaveGame.GameProgress gameInProgress = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress;
ISeason season = gameInProgress.ActiveSeason;
if(season != null){
// In the regular season an all-star home team gets the all-star logo. Otherwise the opening-day
// logo is shown only while the home team has 0 home wins and 0 home losses.
if(season.SeasonKind == eSeasonKind.RegularSeason){
Season reg_Season = (Season)season;
if(homeTeam.IsAllStar() == true){
fieldLogos.ActivateLogo(FieldLogos.LogoType.ALL_STAR_GAME);
}
else{
WinLossRecord winLossRecord = reg_Season.GetWinLossRecord(homeTeam);
if(winLossRecord.HomeWins == 0 && winLossRecord.HomeLosses == 0){
fieldLogos.ActivateLogo(FieldLogos.LogoType.OPENING_DAY);
}
}
}
else{//Postseason
// Any season kind other than RegularSeason takes this branch. RegularPostSeason reads the active
// postseason and other kinds read the standalone one; a World Series level picks its own logo.
Postseason postSeason;
if(season.SeasonKind == eSeasonKind.RegularPostSeason){
postSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActivePostseason;
}
else{
postSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason;
}
PostseasonSeries series = postSeason.GetUserSeries();

if(series.Level == ePostseasonLevel.WorldSeries){
fieldLogos.ActivateLogo(FieldLogos.LogoType.WORLD_SERIES);
}
else{
fieldLogos.ActivateLogo(FieldLogos.LogoType.POST_SEASON);
}
}
}
}
private void HandleObjectCreationOnContinue()
{
Dictionary<Type,CreationInfo> creationData = new Dictionary<Type,CreationInfo>();
bool isHost = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserOffense().Device == Device.LocalUserCount;

// One runner per saved base runner plus one for the batter: two runners on base give 3.
int numRunners = _gameInProgress.InningInfo.RunnersOnBase.Count + 1;
creationData.Add(typeof(Runner), new CreationInfo(typeof(Runner),numRunners,!isHost));
// The count is always above 0 here, so the restore flags are always set and the factory is always
// called.
if(creationData.Count > 0) {this.IsCreating = true; this.IsRestoringInProgressGame = true; ManagerSingleton<PlayerFactory>.Instance.CreateInstances(transform,creationData,OnObjectsCreatedBarrier);}

}
/// <summary>
/// Bases are set up before the coroutine yields. The index from the factory's list becomes both the
/// base's eThrowLocation and the index into the fielder and runner base position arrays.
/// </summary>
public void OnObjectsCreatedBarrier(Dictionary<Type,CreationInfo> creationData)
{
if(creationData.ContainsKey(typeof(Base)))
{
// Have to initialize as soon as they're created so the dispatcher will know what their specifiers are
CreationInfo baseInfo = creationData[typeof(Base)];
Bases = new Base[4];int i = 0; foreach(Base temp in baseInfo.GetCreatedObjects<Base>()){
temp.Type = (eThrowLocation)i;
temp.Init(_fielderBasePositions[i].position,_runnerBasePositions[i].position);
Bases[i] = temp;
++i;
}
// Index 3 is the base the batter starts from, as the restore path below shows.
BatterBoxes = new BatterBoxes(Bases[3].transform,_fieldDimensionConstants);
}
StartCoroutine(OnObjectsCreatedBarrierCoro(creationData));
}
private IEnumerator OnObjectsCreatedBarrierCoro(Dictionary<Type,CreationInfo> creationData)
{
GameFramework.debug.Log.Network("OnObjectsCreatedBarrierCoro - State = " + State);
// Collections are only built on first instantiation; resets reuse them, and the dispatchers built
// later in OnObjectsCreated depend on them.
if(State == eBallGameState.Instantiation){
// Create the Collections here and now so other Behaviors can use them
FielderCollection = new FielderCollection(_executor); RunnerCollection = new RunnerCollection(_executor); UmpireCollection = new UmpireCollection(_executor);
}
if(creationData.ContainsKey(typeof(Runner)))
{
GameFramework.debug.Log.Network("Creating Runners");
CreationInfo runnerInfo = creationData[typeof(Runner)];
// Any aborted creation sticks in IsMultiplayerAborted; later checks in OnTrcDonePlayReset and
// SendRestoreInProgressGame then stop the play from starting.
IsMultiplayerAborted = IsMultiplayerAborted || runnerInfo.IsMultiplayerAborted;
if(!runnerInfo.IsMultiplayerAborted){ {
int numRunners = 1;
if(ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPractice && ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticeNewRunnerBase != eBaseType.ke_None)
{numRunners++;}
if(IsRestoringInProgressGame) {numRunners += _gameInProgress.InningInfo.RunnersOnBase.Count;}
// Waits one frame at a time while a new AsyncPrepareFont(OffenseUniform) enumerator's MoveNext
// keeps returning true.
while(ManagerSingleton<UniformTextRenderer>.Instance.AsyncPrepareFont(OffenseUniform).MoveNext()) {yield return new WaitForEndOfFrame();}
yield return 0;
// The created list has one runner per saved base runner followed by the batter. With two saved
// runners, runners[0] and runners[1] get those players, their saved bases and their responsible
// pitchers, and runners[2] becomes the batter at Bases[3].
if(IsRestoringInProgressGame) {
List<Runner> runners = runnerInfo.GetCreatedObjects<Runner>();
int runnerIndex = 0;
for(int i = 0; i < _gameInProgress.InningInfo.RunnersOnBase.Count; ++i){
LineupCard offensiveLineup = GetOffenseLineup();
LineupCard defensiveLineup = GetDefenseLineup();
LineupCard.BatterEntry batterEntry = offensiveLineup.GetBatterEntryByPlayerId(_gameInProgress.InningInfo.RunnersOnBase[i].RunnerId);
LineupCard.PitcherEntry pitcherEntry
= defensiveLineup.GetPitcherEntryByPlayerId(_gameInProgress.InningInfo.RunnersOnBase[i].IdOfResponsiblePitcher);
runners[runnerIndex].SetPlayerData(batterEntry, OffenseUniform, GetOffenseSide(), false, false);
runners[runnerIndex].StartBase = Bases[(int)_gameInProgress.InningInfo.RunnersOnBase[i].Base];
runners[runnerIndex].ResponsiblePitcher = pitcherEntry;
++runnerIndex;
}
if(runners[runnerIndex] != null){
runners[runnerIndex].SetPlayerData(GetCurrentBatterEntry(), OffenseUniform, GetOffenseSide(), false, false);
runners[runnerIndex].StartBase = Bases[3];
}
}
else {List<Runner> runners = runnerInfo.GetCreatedObjects<Runner>();
// Outside a restore, every created runner is the current batter.
foreach(Runner runner in runners)
{runner.SetPlayerData(GetCurrentBatterEntry(),OffenseUniform,GetOffenseSide(),false,false);}
}
}}
}
if(creationData.ContainsKey(typeof(Baseball)))
{
GameFramework.debug.Log.Network("Creating Baseball");
CreationInfo baseballInfo = creationData[typeof(Baseball)];
IsMultiplayerAborted = IsMultiplayerAborted || baseballInfo.IsMultiplayerAborted;
if(!baseballInfo.IsMultiplayerAborted){Baseball = baseballInfo.CreatedObjects[0] as Baseball;}
}
if(creationData.ContainsKey(typeof(Fielder)))
{
GameFramework.debug.Log.Network("Creating Fielders");
CreationInfo fielderInfo = creationData[typeof(Fielder)];
IsMultiplayerAborted = IsMultiplayerAborted || fielderInfo.IsMultiplayerAborted;
// Fielder i gets the lineup entry for defensive position i, so the factory's order must match
// eDefensePosition order. One frame is yielded before each fielder to spread the setup across
// frames.
List<Fielder> fielders = fielderInfo.GetCreatedObjects<Fielder>();
FielderCollection.SetFielders(fielders);
while(ManagerSingleton<UniformTextRenderer>.Instance.AsyncPrepareFont(DefenseUniform).MoveNext()) {yield return new WaitForEndOfFrame();}
for(int i = 0; i < fielders.Count; ++i ) {
yield return 0;
Fielder fielder = fielders[i];
fielder.SetPlayerData(GetDefenseLineup().GetCurrentFielderEntry((eDefensePosition)i), DefenseUniform, GetDefenseSide(), true, false);
}
}
if(creationData.ContainsKey(typeof(BaseballBatDrop)))
{
GameFramework.debug.Log.Network("Creating Bat Drop");
CreationInfo dropInfo = creationData[typeof(BaseballBatDrop)];
IsMultiplayerAborted = IsMultiplayerAborted || dropInfo.IsMultiplayerAborted;
if(!dropInfo.IsMultiplayerAborted){DroppedBat = dropInfo.CreatedObjects[0] as BaseballBatDrop;}
}
if(creationData.ContainsKey(typeof(Umpire)))
{
GameFramework.debug.Log.Network("Creating Umpire");
CreationInfo umpireInfo = creationData[typeof(Umpire)];
IsMultiplayerAborted = IsMultiplayerAborted || umpireInfo.IsMultiplayerAborted;
List<Umpire> umpires = umpireInfo.GetCreatedObjects<Umpire>();
UmpireCollection.SetUmpires(umpires);
}
// The creation data travels with the barrier and comes back as the argument to OnObjectsCreated.
MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.ObjectsCreated,OnObjectsCreated,creationData);
}
public Vector2 GetBasePosition(eBaseType baseType)
{
// Takes the X and Z of the fielder-side base position at the index of baseType.
return _fielderBasePositions[(int)baseType].position.ToVector2XZ();
}
void OnApplicationPause(bool pauseStatus)
{
// Ignored before setup and during destruction. Exhibition, Franchise and Postseason games save
// their progress before the pause; every mode then enters the constrained pause.
if(pauseStatus && State != eBallGameState.Uninitialized && State != eBallGameState.Destruction)
{
if(GlobalData.GameSetup.GameMode == eGameMode.Exhibition ||
GlobalData.GameSetup.GameMode == eGameMode.Franchise ||
GlobalData.GameSetup.GameMode == eGameMode.Postseason){
UpdateDataForGameInProgress();
DispatchTriggerAutosave(null,true);
}
PauseComponent.OnConstrainedPause();
}
}
private void OnObjectsCreated(object data)
{
GameFramework.debug.Log.Network("OnObjectsCreated");
Dictionary<Type,CreationInfo> creationData = (Dictionary<Type,CreationInfo>)data;
// Currently objects are sent from host to client. Hence only the host could
// create the collections, dispatchers. Collections and dispatchers are not
// serializable. If the objects are sent from client to host then the reverse
// would be true.
if(State == eBallGameState.Instantiation){
// Create Dispatchers with proper owners
RunnerDispatcher = new RunnerDispatcher(_executor,RunnerCollection,_officialScorer);
FielderDispatcher = new FielderDispatcher(_executor,FielderCollection,_defenseDefaultPositions);
// The umpire dispatcher takes the home plate and first base positions in the XZ plane.
UmpireDispatcher = new UmpireDispatcher(_executor,UmpireCollection,_defaultUmpireTransforms,_umpireconstants,GetBasePosition(eBaseType.ke_HomePlate),
GetBasePosition(eBaseType.ke_FirstBase));
}
if(creationData.ContainsKey(typeof(BaseballBatDrop))){DroppedBat.Reset();}
if(creationData.ContainsKey(typeof(Baseball)))
{
CreationInfo baseballInfo = creationData[typeof(Baseball)];
if(!baseballInfo.IsMultiplayerAborted){Baseball.Init(_executor); _simulationObjects.Add(Baseball);}
}
if(creationData.ContainsKey(typeof(Runner)))
{
CreationInfo runnerInfo = creationData[typeof(Runner)];
if(!runnerInfo.IsMultiplayerAborted) {
int numRunners = 1;
if(ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPractice && ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticeNewRunnerBase != eBaseType.ke_None)
{numRunners++;}
if(IsRestoringInProgressGame) {numRunners += _gameInProgress.InningInfo.RunnersOnBase.Count;}
List<Runner> runners = runnerInfo.GetCreatedObjects<Runner>();
// Each runner joins RunnerCollection and the simulation objects. In batting practice with a
// new-runner base set, DebugAddPlayerToBase is called once for each runner in this loop.
foreach(Runner runner in runners)
{
if(IsMultiplayer){runner.Mecanim.networkEnabled = true;}
RunnerCollection.AddRunner(runner); _simulationObjects.Add(runner);
if(ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPractice && ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticeNewRunnerBase != eBaseType.ke_None)
{ManagerSingleton<BallGameModel>.Instance.RunnerDispatcher.DebugAddPlayerToBase(ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticeNewRunnerBase);}
}
}
}
if(creationData.ContainsKey(typeof(Fielder)))
{
CreationInfo fielderInfo = creationData[typeof(Fielder)];
List<Fielder> fielders = fielderInfo.GetCreatedObjects<Fielder>();
// Fielders are simulated, but umpires below only get network animation and never join
// _simulationObjects.
foreach(Fielder fielder in fielders)
{
if(IsMultiplayer){fielder.Mecanim.networkEnabled = true;}
_simulationObjects.Add(fielder);
}
if(FielderDispatcher != null){FielderDispatcher.Init();}
}
if(creationData.ContainsKey(typeof(Umpire)))
{
CreationInfo umpireInfo = creationData[typeof(Umpire)];
List<Umpire> umpires = umpireInfo.GetCreatedObjects<Umpire>();
if(IsMultiplayer){foreach(Umpire umpire in umpires){umpire.Mecanim.networkEnabled = true;}}
}
// A restore must first place the saved runners, so OnCreationCompleted runs only at the end of
// OnAddBaseRunnersCoro.
if(IsRestoringInProgressGame){
StartCoroutine(OnAddBaseRunnersCoro(creationData));
}
else{
OnCreationCompleted();
}
}
private IEnumerator OnAddBaseRunnersCoro(Dictionary<Type,CreationInfo> creationData){

//place the runners on their bases
if(creationData.ContainsKey(typeof(Runner)))
{
CreationInfo runnerInfo = creationData[typeof(Runner)];
List<Runner> runners = runnerInfo.GetCreatedObjects<Runner>();
foreach(Runner runner in runners)
{
if(MultiplayerManager.IsOnlineGame){runner.Mecanim.networkEnabled = true;}

// A runner whose player ID matches a saved base runner goes to that base. The one with no match,
// the batter, goes to home plate. One frame is yielded per runner.
bool found = false;
for(int i = 0; i < _gameInProgress.InningInfo.RunnersOnBase.Count; ++i){
if(runner.LineupEntry.PlayerData.Id == _gameInProgress.InningInfo.RunnersOnBase[i].RunnerId){
ManagerSingleton<BallGameModel>.Instance.RunnerDispatcher.AddRunnerToBase((LineupCard.BatterEntry)runner.LineupEntry, _gameInProgress.InningInfo.RunnersOnBase[i].Base);
found = true;
break;
}
}
if(found == false){
ManagerSingleton<BallGameModel>.Instance.RunnerDispatcher.AddRunnerToBase((LineupCard.BatterEntry)runner.LineupEntry, eBaseType.ke_HomePlate);
}
yield return null;
}
}

OnCreationCompleted();
}
private void OnTrcDoneCreationCompleted(Device device)
{
// The handler removes itself so it runs once per subscription.
TrcComponent.onTrcDone -= OnTrcDoneCreationCompleted; CompleteInstantiation();
}
private void CompleteInstantiation()
{
OnSetupCompleted();
ManagerSingleton<SimulationManager>.Instance.SetPause(false); IsCreating = false;
}
/// <summary>
/// Chooses the next step by state, but only when no destruction is running. Reset pauses the
/// simulation and raises ResetReady. RestoreInProgressGame pauses and raises its ready barrier but
/// leaves IsCreating set. Instantiation waits for the TRC component if it is active. In all cases
/// the restore flag is cleared and team assets are deleted.
/// </summary>
private void OnCreationCompleted()
{
if(!IsDestroying)
{
if(State == eBallGameState.Instantiation)
{
if(TrcComponent.IsActive()) {TrcComponent.onTrcDone += OnTrcDoneCreationCompleted;}
else {CompleteInstantiation();}
}
else if(State == eBallGameState.Reset)
{
ManagerSingleton<SimulationManager>.Instance.SetPause(true); MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.ResetReady,OnResetReadyBarrier); IsCreating = false;
}
else if(State == eBallGameState.RestoreInProgressGame)
{
ManagerSingleton<SimulationManager>.Instance.SetPause(true); MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.RestoreGameInProgressReady,OnRestoreGameInProgressReadyBarrier);
}
else{IsCreating = false;}
}
else{IsCreating = false;}
IsRestoringInProgressGame = false;
// Delete the TeamAssets object, which has a lot of preloaded stuff from the Cage.
ManagerSingleton<TeamAssets>.Instance.DeleteTeamAssets();
}
public void ToggleOptimizations()
{_useOptimizations = !_useOptimizations;}
/// <summary>
/// Inactive runners are always removed and queued, but the factory only destroys the queue on game
/// end or a new half-inning. Runners queued during a plain reset stay in objectsToDestroy until
/// such a call.
/// </summary>
private void HandleObjectsDestruction(bool gameEnd = false, bool newHalfInning = false)
{
// Cleanup the inactive Runners---those at Bases are actually Active Runners
List<Runner> objects = RunnerCollection.InactiveRunners.List();
for(int i = 0; i < objects.Count; ++i)
{Runner runner = objects[i]; RunnerCollection.RemoveRunner(runner); _simulationObjects.Remove(runner); objectsToDestroy.Add(runner);}
if(gameEnd || newHalfInning){
// The ball is detached from its parent and disposed before being queued for destruction.
if(Baseball != null){Baseball.transform.parent = null; Baseball.Dispose(); _simulationObjects.Remove(Baseball); objectsToDestroy.Add(Baseball); Baseball = null;}
List<Fielder> fielders = FielderCollection.ClearFielders();
foreach(Fielder fielder in fielders){_simulationObjects.Remove(fielder); objectsToDestroy.Add(fielder);}

List<Umpire> umpires = UmpireCollection.ClearUmpires();
foreach(Umpire umpire in umpires){objectsToDestroy.Add(umpire);}
System.GC.Collect();
}
if(gameEnd){
// Bases and the dropped bat are queued only at game end, and their fields are nulled.
foreach(Base b in Bases){objectsToDestroy.Add(b);}
objectsToDestroy.Add(DroppedBat);
DroppedBat = null;
Bases = null;
}
if(objectsToDestroy.Count > 0){if(gameEnd || newHalfInning){IsDestroying = true; ManagerSingleton<PlayerFactory>.Instance.DestroyInstances(objectsToDestroy,OnDestructionCompleted);}}
}
private void OnDestructionCompleted()
{
// If creation is still in flight, OnCreationCompleted raises the ready barrier instead.
if(!IsCreating){
if(State == eBallGameState.Reset){MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.ResetReady,OnResetReadyBarrier);}
else if(State == eBallGameState.RestoreInProgressGame){MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.RestoreGameInProgressReady,OnRestoreGameInProgressReadyBarrier);}
}
objectsToDestroy.Clear();
Resources.UnloadUnusedAssets();
IsDestroying = false;
}
/// <summary>
/// ResetReady leads to the OnPlayReset barrier, which starts ResetAnimationsThenEverythingElse
/// without a restore.
/// </summary>
private void OnResetReadyBarrier(object o)
{
MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.OnPlayReset,OnPlayResetBarrier);
}
/// <summary>
/// The restore chain matches the reset chain, but ends with a restore.
/// </summary>
private void OnRestoreGameInProgressReadyBarrier(object o)
{
MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.OnGameInProgressRestored,OnGameInProgressRestoredBarrier);
}
private void OnPlayResetBarrier(object o)
{
StartCoroutine(ResetAnimationsThenEverythingElse(false));
}
private void OnGameInProgressRestoredBarrier(object o)
{
StartCoroutine(ResetAnimationsThenEverythingElse(true));
}
private void SendPlayReset()
{
// When TRC is active, the reset waits for its onTrcDone event. Otherwise it runs at once with
// Device.Invalid.
if(TrcComponent.IsActive()) {TrcComponent.onTrcDone += OnTrcDonePlayReset;}
else {OnTrcDonePlayReset(Device.Invalid);}
}
private void OnTrcDonePlayReset(Device device)
{
TrcComponent.onTrcDone -= OnTrcDonePlayReset;
ManagerSingleton<SimulationManager>.Instance.SetPause(false);
// The play only starts if no multiplayer creation was aborted, setup is not being undone and the
// game is not over. The simulation is unpaused either way.
if(!IsMultiplayerAborted && !InUnsetup && GameOverType == eGameOverType.GameIsNotOver){OnPlayReset(SetupNewHalfInning,SetupNewBatter);}
}
private void SendRestoreInProgressGame()
{
ManagerSingleton<SimulationManager>.Instance.SetPause(false);
if(!IsMultiplayerAborted && !InUnsetup && GameOverType == eGameOverType.GameIsNotOver){OnRestoreInProgressGame();}
}
/// <summary>
/// Animations are reset one frame before the reset or restore is sent. The screen-wipe flag is used
/// up by a single call, and in that case SetupNewBatter, fielding mode and the dropped bat are left
/// as they are.
/// </summary>
public IEnumerator ResetAnimationsThenEverythingElse(bool isRestoringInProgressGame)
{
OnAnimationReset();
yield return 0;

if (this._usingScreenWipeForIntro) {
this._usingScreenWipeForIntro = false;

if(isRestoringInProgressGame){SendRestoreInProgressGame();}
else{SendPlayReset();}

}
else {
if(isRestoringInProgressGame){SendRestoreInProgressGame();}
else{SendPlayReset();}

// An immediate OnPlayReset inside SendPlayReset reads SetupNewBatter before it is cleared here.
SetupNewBatter = false;
EnableFieldingMode(false,false);
if(DroppedBat != null){DroppedBat.Reset();}
}
}
public void DispatchFocusedFielderChanged(Fielder fielder) {OnFocusedFielderChanged(fielder);}
/// <summary>
/// The pickoff flags are set before the event is raised, so listeners already see them.
/// </summary>
public void DispatchPickOffIntent(eThrowLocation loc)
{
PickOff = true;
DuringPickOffPlay = true;
OnPickOffIntent(loc);
}
public void DispatchPickOffPerformed(eThrowLocation location)
{
EnableFieldingMode(true,false);
OnPickOffPerformed(location);
// A pitchout also counts as a ball pitch result.
if(location == eThrowLocation.ke_PitchOut) {DispatchPitchResult(PlayResult.Ball);}
}
public void DispatchFoulBall()
{
// Extreme fouls skip recording, the dead-ball event and the text.
if (this._extremeFoulDetector.PlayIsExtremeFoul == false) {
RecordFoulBall();
DispatchBallDead(eDeadBallType.Foul);
// DisplayFoulText reads CurrentAtBat.Strikes after RecordFoulBall has applied the result.
DisplayFoulText();
}
}
public void RecordFoulBall()
{
// A bunted foul counts as a strike. If that ends the at-bat as a strikeout, the batter is recorded
// out.
CurrentAtBat.ApplyPlayResult(WasBallBunted ? PlayResult.Strike : PlayResult.Foul);

if (CurrentAtBat.Result == AtBat.AtBatResult.StrikeOut) {
RecordOut(CurrentBatter, eOutType.StrikeOut);
}
}
public void DisplayFoulText()
{
// A foul leaves the count unchanged (None) only for a non-bunted foul when Strikes + 1 equals 3.
// Example: Strikes = 2 and not bunted gives None; Strikes = 1 gives Strike.
eStrikeCountChange changeType = WasBallBunted || (CurrentAtBat.Strikes + 1) != 3
? eStrikeCountChange.Strike : eStrikeCountChange.None;
DispatchStrikeCountChanged(changeType, true, Baseball.PitchData);
}
public void DispatchBallFellInPlay()
{
HasBallTouchedGround = true;
OnBallFellInPlay();
}
public void NotifyPitchMotionStarted()
{
OnPitchMotionStarted();
}
/// <summary>
/// Pause presses stay blocked from the pitch until DispatchBallHit allows them again.
/// </summary>
public void DispatchBallPitched()
{WasBallPitched = true; IsPauseButtonPressAllowed = false; _onBallPitched();}
public void DispatchBallThrownAttempt(Fielder thrower,Fielder receiver,eThrowLocation location,float catchTime,eThrowType throwType)
{
_throwTargetLocation = location;
if(receiver != null) {
BestCatcherPosition = receiver.DefensivePosition;
BestCatcher = receiver;
}
else {
// With no receiver, only the target position is resolved. The second base defender only decides
// whether the batter's handedness is used, and BestCatcher is nulled right after.
if (location == eThrowLocation.ke_SecondBase)
{
BestCatcher = Bases[1].DefendingFielder;
if (BestCatcher == null && CurrentBatter != null)
{
BestCatcherPosition = location.GetDefensePosition(CurrentBatter.RightHanded);
}
else
{
BestCatcherPosition = location.GetDefensePosition(false);
}
}
else
{
BestCatcherPosition = location.GetDefensePosition(false);
}
BestCatcher = null;
FirstPassBestCatcher = null;
}

bool willBeReceived = false;
// willBeReceived is always sent as false. Enums go out as ints for the RPC call.
DispatchBallThrownAttemptResult((int)thrower.DefensivePosition,(int)BestCatcherPosition,(int)throwType,willBeReceived,catchTime);
}
[RPC]
public void DispatchBallThrownAttemptResult(int throwerDefensivePosition,int receiverDefensivePosition,int throwTypeIndex,bool willBeReceived,float catchTime)
{
// The same arguments are forwarded to the other peers before the local fielders are looked up by
// position and the event is raised.
SendServerToClientRPC("DispatchBallThrownAttemptResult",RPCMode.Others,throwerDefensivePosition,receiverDefensivePosition,throwTypeIndex,willBeReceived,catchTime);
eThrowType throwType = (eThrowType)throwTypeIndex;
Fielder thrower = FielderCollection.Get((eDefensePosition)throwerDefensivePosition);
Fielder receiver = FielderCollection.Get((eDefensePosition)receiverDefensivePosition);
OnBallThrownAttempt(thrower,receiver,throwType,willBeReceived,catchTime);
}
public void DispatchBallThrown() {_onBallThrown();}
public Fielder GetCutoffFielder()
{
return ManagerSingleton<BallGameModel>.Instance.FielderCollection.Find(f => f.IsCutoff);
}
public void DispatchThrowBall(eDefensePosition throwingFielder, eThrowLocation throwLocation, eThrowType throwType) {OnThrowBall(throwingFielder,throwLocation,throwType);}
public void DispatchBallHit(eHitType hitType)
{
BestCatcher = null;
IsPauseButtonPressAllowed = true;
// BestCatcher is cleared and pausing is allowed again before the hit is handled in a coroutine.
StartCoroutine(DispatchBallHitCoroutine(hitType));
}}}
