/*
 * Loads and unloads the in-game scene set as a context component, and brings in the stadium's
 * ambient light after a versus-screen delay. Three chained enter tasks run on entering. The first
 * builds a sequence that loads the stadium, game manager and skybox levels and wires the fence
 * collider. The second initializes the camera rig, and the last ends the loading flow context and
 * starts the light timeline. Run drives the pending async task each frame and animates the light,
 * and Leave sets per-device presence and unloads the in-game bundles.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Bundle;

namespace Game {
public class TransitionInGameComponent : GFContextLib.GFContextComponent {
	
	/// <summary>
	/// Tag added to the owning context; TransitionMainMenusComponent checks the previous context
	/// for tag 1 to know the menus are being entered from the game.
	/// </summary>
	const uint kInGameTagGroup = 1;

    enum LoadTasks {
        eLoadScenes = 0,
        eCameraInitialization,
        eLoaded
    }

    /// <summary>
    /// Light timeline after eLoaded, in seconds: the light is held for 0.5, held again for 3.0
    /// while the versus screen shows, then faded over 0.5, so the fade ends 4.0 s after loading
    /// finished.
    /// </summary>
    const float TIME_TO_SHOW_VS_SCREEN_AFTER_LOADED = 3.0f;
    const float TIME_TO_SET_OUT_LIGHT = 0.5f;
    const float TIME_TO_FADE_OUT = 0.5f;

    float _loadedAtTime = -1.0f;
    bool _isLoadingCompleted;
    bool _showVSScreen;
    /// <summary>
    /// _initialSceneColor is the ambient light read on entering, forced back each frame while
    /// loading; _nextlSceneColor is the stadium's own ambient light, captured once its level is
    /// loaded, and is the fade target.
    /// </summary>
    Color _initialSceneColor;
    Color _nextlSceneColor;
    /// <summary>
    /// _lightIsSaved keeps the stadium light from being captured twice; _lightIsRestored is set
    /// once the fade starts so Run stops forcing the initial light afterwards.
    /// </summary>
    bool _lightIsSaved;
    bool _lightIsRestored;

    TaskToAsyncTaskAdapter _runnableTask;
	InitializationTask _cameraInitilizationTask; // The task responsible for initializing the camera rig

	public TransitionInGameComponent() : base(new GFContextLib.GFContextComponent.ActionTaskCount(0, 0, 3, 1, 0, 0), GFContextLib.GFContextRunScope.eRunWhenEntering | GFContextLib.GFContextRunScope.eRunWhenLeaving) {
		AddTaskDependency(GFContextLib.GFContextAction.eEnter, (uint)LoadTasks.eLoadScenes, (uint)LoadTasks.eCameraInitialization);
		AddTaskDependency(GFContextLib.GFContextAction.eEnter, (uint)LoadTasks.eCameraInitialization, (uint)LoadTasks.eLoaded);
	}

	protected override void OnAddedToContext() {
		Context.AddTag(kInGameTagGroup);
	}

    /// <summary>
    /// Called by the level loader as each level finishes; only the skybox level needs work, because
    /// its objects exist only once it has loaded.
    /// </summary>
    void OnLevelLoadingFinished(string levelName)
    {
        switch(levelName)
        {
            case "Skyboxes":
                ActivateSkybox();
                ActivateMainCameraSkybox(false);
                break;
        }
    }

    /// <summary>
    /// Reads the day or night skybox count and prefix from the group's SkyboxConstants, appends a
    /// random number to name a child such as NightSkybox_2, then activates that child and scales it
    /// uniformly by SkyboxScale. Each missing object logs an error and returns with nothing
    /// changed.
    /// </summary>
    void ActivateSkybox()
    {
        GameObject skybox = GameObject.Find("Skybox_Group");
        if(skybox == null)
        {
            Debug.LogError("InGameLoadComponent::ActivateSkybox - Skybox_Group is null.  This implies that the skybox has failed to load for some reason.");
            return;
        }
        int numSkyboxes = 1;
        string randomSkybox;
        SkyboxConstants constantStorage = skybox.GetComponent<SkyboxConstants>();
        if(constantStorage == null)
        {
            Debug.LogError("InGameLoadComponent::ActivateSkybox - constantStorage is null.  The object exists but the constants were irretrievable for some reason.");
            return;
        }
        if (ManagerSingleton<GlobalData>.Instance.GameSetup.GetDayTime()) { numSkyboxes = constantStorage.NumDaySkyboxes; randomSkybox = "DaySkybox_"; }
        else { numSkyboxes = constantStorage.NumNightSkyboxes; randomSkybox = "NightSkybox_"; }
        int randomNumber = UnityEngine.Random.Range(1, numSkyboxes);
        randomSkybox += randomNumber;
        Transform chosenSkyboxTransform = skybox.transform.FindChild(randomSkybox);
        GameObject chosenSkybox = chosenSkyboxTransform != null ? chosenSkyboxTransform.gameObject : null;
        if(chosenSkybox == null)
        {
            Debug.LogError("InGameLoadComponent::ActivateSkybox - chosenSkybox is null.  We could not fine the randomly selected skybox.");
            return;
        }
        chosenSkybox.SetActive(true);
        float scaleFactor = constantStorage.SkyboxScale;
        Vector3 scaleVelctor = new Vector3(scaleFactor, scaleFactor, scaleFactor);
        chosenSkybox.transform.localScale = scaleVelctor;
    } // ActivateSkybox()

    void ActivateMainCameraSkybox(bool activate)
    {
    }

	/// <summary>
	/// Action numbers outside LoadTasks fall through to FailedInstance; when the context is not
	/// entering the in-game tag group, nothing is loaded and DoneInstance is returned.
	/// </summary>
	protected override GFAsyncLib.GFAsyncTask Enter(uint aActionTask) {
		base.Enter(aActionTask);
		GFAsyncLib.GFAsyncTask retVal = AsyncTaskMgr.FailedInstance;
		if(Context.IsEnteringTagGroup(kInGameTagGroup) == true) {

            // These run on every enter action, so the light flags and starting ambient light are
            // reset each time; demo mode skips the versus screen and its light handling.
            _showVSScreen = (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Demo);
            _initialSceneColor = RenderSettings.ambientLight;

            _lightIsSaved = false;
            _lightIsRestored = false;

            switch ((LoadTasks)aActionTask)
            {
                case LoadTasks.eLoadScenes:
                    _isLoadingCompleted = false;

					// The home team's Stadium value picks the team whose abbreviation names the
					// level. For abbreviation ABC at night the level is Stadium_ABC_N and the
					// crowd locator file is Stadium_ABC_CrowdLocators.
					eTeam homeStadium = (eTeam)ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(TeamSide.Home)).Stadium;
					string timeExtension;
					if(ManagerSingleton<GlobalData>.Instance.GameSetup.GetDayTime()) { timeExtension = "_D"; }
					else { timeExtension = "_N"; }

					// Enable a resource lookup the stadium loader will use later
					string stadiumAbbreviation = "Stadium_" + ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(homeStadium).Abbreviation;
					string stadiumName = stadiumAbbreviation + timeExtension;
					Crowd.CrowdLocatorFileName = stadiumAbbreviation + "_CrowdLocators";

					GameSetup gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;

					List<GameFramework.Task> tasks = new List<GameFramework.Task>();

					if (!gameSetup.GameMode.IsOnline()) {
						tasks.Add (new UpdateUnlockableContentTask ());
					}

					eRosterType homeRosterType = gameSetup.GetRosterType (TeamSide.Home);
					eRosterType awayRosterType = gameSetup.GetRosterType (TeamSide.Away);

                    // Subscribed before the skybox load is queued so OnLevelLoadingFinished sees
                    // that level finish; Leave removes the handler.
                    UnityService<LevelLoader>.Instance.LevelLoadingFinished += OnLevelLoadingFinished;
					// Only the stadium load carries the bundles for both rosters; Leave rebuilds
					// the same list from the roster types to unload them.
					tasks.Add (new LoadLevelTask (stadiumName, BundleUtils.GetInGameAssetsBundles(homeRosterType, awayRosterType),false));
					tasks.Add (new LoadLevelTask ("GameManager",true));
                    tasks.Add(new LoadLevelTask("Skyboxes",true));
					tasks.Add (new GameFramework.DelegateTask (() => {
						ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay (0f, BladeScreenWipe.eWipeState.StaticClosed);
					}));
					tasks.Add (new GameFramework.TimerTask (2f));
					// Runs after the blade wipe closes and a 2 s wait; the stadium must contain an
					// object named by the home stadium abbreviation plus _Wall_Collider, whose new
					// collision component becomes the ball model's fence system.
					tasks.Add (new GameFramework.DelegateTask (() => {
						
						// Set home stadium's outfield wall such that the fence simple collision detection 
						// is linked to the correct wall object via tag
						string wallName = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(homeStadium).Abbreviation + "_Wall_Collider" ;
						GameObject tempGFX = GameObject.Find(wallName );
						FenceSimpleCollisionDetection fenceSCD = tempGFX.AddComponent<FenceSimpleCollisionDetection>();
						fenceSCD.Init();

						// Assign fenceCollisionDetection script
						ManagerSingleton<BallGameModel>.Instance.fenceCollisionSystem = fenceSCD;

					}));

				   GameFramework.TaskSequence taskSequence = new GameFramework.TaskSequence (tasks);
					_runnableTask = new TaskToAsyncTaskAdapter (AsyncTaskMgr, taskSequence);
					retVal = _runnableTask;
                    break;

				case LoadTasks.eCameraInitialization:
					// Initialize the camera rigs
					_cameraInitilizationTask = new InitializationTask(AsyncTaskMgr, "CameraInitialization");
					retVal = _cameraInitilizationTask;
					break;

                case LoadTasks.eLoaded:

                    ContextSystem.GetContextMgr<LoadingFlowContextMgr>().RequestContextEnd();
                    _isLoadingCompleted = true;
                    _loadedAtTime = Time.time;

                    retVal = AsyncTaskMgr.DoneInstance;
                    break;
            }
        }
		else {
			retVal = AsyncTaskMgr.DoneInstance;
		}

		return retVal;
	}

	/// <summary>
	/// Removed on every leave action, even when the in-game tag group is not being left.
	/// </summary>
	protected override GFAsyncLib.GFAsyncTask Leave(uint aActionTask) {
        UnityService<LevelLoader>.Instance.LevelLoadingFinished -= OnLevelLoadingFinished;

        base.Leave(aActionTask);
		GFAsyncLib.GFAsyncTask retVal = AsyncTaskMgr.FailedInstance;
		if(Context.IsLeavingTagGroup(kInGameTagGroup)) {
            ContextSystem.GetContextMgr<LoadingFlowContextMgr>().RequestContextTransition((uint)LoadingFlowContextMgr.ContextUid.eInGameLoadingContext, 0, null, true);

			// Sets presence for device slots 0 to 3: the main user's device, when a session and
			// main user exist, gets menu presence and every other slot goes idle.
			for (uint i = 0; i < 4; ++i)
			{
				if (ManagerSingleton<GlobalData>.Instance.Session != null &&
				    ManagerSingleton<GlobalData>.Instance.Session.MainUser != null && 
					i == (uint)ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device)
				{
					Utils.SetPresenceMenus(i);
				}
				else
				{
					Utils.SetPresenceIdle(i);
				}
			}

			// Set path to previous level's assets
			GameSetup gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;
			eRosterType homeRosterType = gameSetup.GetRosterType (TeamSide.Home);
			eRosterType awayRosterType = gameSetup.GetRosterType (TeamSide.Away);
			// Built from the current roster types, so it names the bundles Enter loaded only if
			// those types are unchanged since then.
			List<BundlePath> resourcesPaths = new List<BundlePath>();

			resourcesPaths.AddRange (BundleUtils.GetInGameAssetsBundles(homeRosterType, awayRosterType));

			GameFramework.Task task = new UnloadLevelTask(resourcesPaths);
            _runnableTask = new TaskToAsyncTaskAdapter(AsyncTaskMgr, task);
            retVal = _runnableTask;
		}
		else {
			retVal = AsyncTaskMgr.DoneInstance;
		}
		return retVal;
	}

    /// <summary>
    /// Does nothing while the context is losing or has lost focus. While entering it steps the
    /// camera task, the load sequence and the light timeline; while leaving it only steps the
    /// unload task.
    /// </summary>
    protected override void Run(float deltaTime)
    {
        base.Run(deltaTime);
        if(Context.FocusStatus != GFContextLib.GFContextFocusStatus.eUnfocusing && Context.FocusStatus != GFContextLib.GFContextFocusStatus.eUnfocused)
        {
            if (Context.EnterStatus == GFContextLib.GFContextEnterStatus.eEntering)
            {
				if (_cameraInitilizationTask != null)
				{
					_cameraInitilizationTask.Run();
					if (_cameraInitilizationTask.TaskStatus != GFAsyncLib.GFAsyncTask.Status.eReady)
					{
						_cameraInitilizationTask = null;
					}
				}

                if (_runnableTask != null && _runnableTask.TaskStatus == GFAsyncLib.GFAsyncTask.Status.eReady)
                {
                    _runnableTask.Execute(deltaTime);
                    // Rosters and lineup are set up only on success; a failed sequence stays
                    // referenced but is no longer executed since it is not ready.
                    if (_runnableTask.TaskStatus == GFAsyncLib.GFAsyncTask.Status.eDone)
                    {
                        ManagerSingleton<SimulationDataManager>.Instance.InitRosters();
                        ManagerSingleton<GlobalData>.Instance.GameSetup.InitLineup();
                        _runnableTask = null;
                    }
                }

                if (_isLoadingCompleted)
                {
                    if (_showVSScreen)
                    {
                        // Example: 3.75 s after loading, relativeTime is (3.75 - 0.5 - 3.0) / 0.5
                        // = 0.5, so the light is halfway from the initial to the stadium colour.
                        // Before 3.5 s the method returns with no change.
                        if (Time.time - _loadedAtTime < TIME_TO_SET_OUT_LIGHT) { return; }
                        if (Time.time - _loadedAtTime - TIME_TO_SET_OUT_LIGHT < TIME_TO_SHOW_VS_SCREEN_AFTER_LOADED) { return; }

                        if (Time.time - _loadedAtTime - TIME_TO_SET_OUT_LIGHT - TIME_TO_SHOW_VS_SCREEN_AFTER_LOADED < TIME_TO_FADE_OUT)
                        {
                            _lightIsRestored = true;
                            float relativeTime = (Time.time - _loadedAtTime - TIME_TO_SET_OUT_LIGHT - TIME_TO_SHOW_VS_SCREEN_AFTER_LOADED) / TIME_TO_FADE_OUT;
                            Color colorDiff = new Color(_nextlSceneColor.r - _initialSceneColor.r, _nextlSceneColor.g - _initialSceneColor.g, _nextlSceneColor.b - _initialSceneColor.b);
                            Color newColor = _initialSceneColor + new Color(relativeTime * colorDiff.r, relativeTime * colorDiff.g, relativeTime * colorDiff.b);
                            RenderSettings.ambientLight = newColor;
                            return;
                        }

                    }

                    // Reached 4.0 s after loading with the versus screen, or on the first frame
                    // after loading without it; the stadium light becomes the baseline and the
                    // timeline stops.
                    _initialSceneColor = _nextlSceneColor;
                    _isLoadingCompleted = false;
                }
                else
                {
                    // Until loading completes, the stadium light is captured once a level whose
                    // name contains stadium_ is loaded, and the initial light is forced back each
                    // frame so the stadium light stays hidden until the fade.
                    if (!_lightIsRestored && _showVSScreen)
                    {
                        if (Application.loadedLevelName.ToLower().Contains("stadium_") && !_lightIsSaved)
                        {
                            _lightIsSaved = true;
                            _nextlSceneColor = RenderSettings.ambientLight;
                        }
                        RenderSettings.ambientLight = _initialSceneColor;
                    }
                }
            }
            else if(Context.EnterStatus == GFContextLib.GFContextEnterStatus.eLeaving)
            {
                if(_runnableTask != null  && _runnableTask.TaskStatus == GFAsyncLib.GFAsyncTask.Status.eReady)
                {
                    _runnableTask.Execute(deltaTime);
                    if(_runnableTask.TaskStatus != GFAsyncLib.GFAsyncTask.Status.eReady)
                    {
                        _runnableTask = null;
                    }
                }
            }
        }
    }
}
}
