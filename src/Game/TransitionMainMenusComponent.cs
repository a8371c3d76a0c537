/*
 * Loads the main menu when returning from the game and unloads it when leaving, as a context
 * component tagged with group 0. On entering from a context carrying tag 1, which
 * TransitionInGameComponent adds, the first enter task loads the menu level behind the closed
 * blade wipe. The second opens the wipe and ends the loading flow context, while Run drives the
 * pending sequence each frame. Leaving queues the unload and loads the upsell context again.
 */
using System.Collections;
using GameFramework;

namespace Game {
public class TransitionMainMenusComponent : GFContextLib.GFContextComponent {
	const uint kMainMenusTagGroup = 0;

	protected const float kDelayBeforeLoadingMainMenu = 4f;
	protected const float kDelayAfterLoadingMainMenu = 1f;
	protected const float kDelayBeforeUnloading = 0.5f;

	enum LoadTasks {
		eLoadScenes = 0,
		eLoaded
	}

	TaskToAsyncTaskAdapter _runnableTask;

	/// <summary>
	/// Two enter tasks and one leave task, with a dependency linking eLoadScenes to eLoaded.
	/// </summary>
	public TransitionMainMenusComponent() : base(new GFContextLib.GFContextComponent.ActionTaskCount(0, 0, 2, 1, 0, 0), GFContextLib.GFContextRunScope.eRunWhenEntering | GFContextLib.GFContextRunScope.eRunWhenLeaving) {
		AddTaskDependency(GFContextLib.GFContextAction.eEnter, (uint)LoadTasks.eLoadScenes, (uint)LoadTasks.eLoaded);
	}

	protected override void OnAddedToContext() {
		Context.AddTag(kMainMenusTagGroup);
	}

	protected override GFAsyncLib.GFAsyncTask Enter(uint aActionTask) {
		base.Enter(aActionTask);

		// Remove the upsell screen component
		ContextMgr.UnloadContext((uint)GameFlowContextMgr.ContextUid.eUpsellScreenContext);

		GFAsyncLib.GFAsyncTask retVal = AsyncTaskMgr.FailedInstance;
		// Without entering this tag group from a tag-1 context, nothing is loaded and done is
		// reported.
		if(Context.IsEnteringTagGroup(kMainMenusTagGroup) == true && ContextMgr.Get(ContextMgr.PreviousContextUid).HasTag(1)) {
			switch((LoadTasks)aActionTask) {
				case LoadTasks.eLoadScenes:
					// Queue task sequence:
					// - Load the main menu
					// - Set timer
					// - Start animating blades
					// - Set timer
					_runnableTask = new TaskToAsyncTaskAdapter(AsyncTaskMgr, new GameFramework.TaskSequence(new GameFramework.Task[] {
						new LoadLevelTask("MainMenu_RBI15",BundleUtils.GetMainMenuBundles(),false),
						new GameFramework.TimerTask(kDelayBeforeLoadingMainMenu),
						new GameFramework.DelegateTask(() => {
							ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(0f, BladeScreenWipe.eWipeState.StaticClosed);
						}),
						new GameFramework.TimerTask(kDelayAfterLoadingMainMenu)
					}));
					retVal = _runnableTask;
					break;
				case LoadTasks.eLoaded:
					// Finally open the blade screen
					ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay (0f, BladeScreenWipe.eWipeState.Outro);

					// Mark this context as done
					ContextSystem.GetContextMgr<LoadingFlowContextMgr>().RequestContextEnd();

					retVal = AsyncTaskMgr.DoneInstance;
					break;
			}
		}
		else {
			retVal = AsyncTaskMgr.DoneInstance;
		}

		return retVal;
	}

	protected override GFAsyncLib.GFAsyncTask Leave(uint aActionTask) {
		base.Leave(aActionTask);
		GFAsyncLib.GFAsyncTask retVal = AsyncTaskMgr.FailedInstance;
		// Only leaving the main-menu tag group moves the loading flow on, stops the menu music and
		// unloads the menu bundles.
		if(Context.IsLeavingTagGroup(kMainMenusTagGroup)) {
			ContextSystem.GetContextMgr<LoadingFlowContextMgr>().RequestContextTransition((uint)LoadingFlowContextMgr.ContextUid.eInGameLoadingContext, 0, null, true);

			SetPresence();
			ManagerSingleton<AudioScripts>.Instance.MusicMenus.Stop();

			GameFramework.Task task = new UnloadLevelTask(BundleUtils.GetMainMenuBundles());
			_runnableTask = new TaskToAsyncTaskAdapter(AsyncTaskMgr, task);
			retVal = _runnableTask;
		}
		else {
			retVal = AsyncTaskMgr.DoneInstance;
		}

		// Load the upsell screen context; it is not part of the tasks above, as it is assumed
		// that the tasks above will take much longer than this load command.
		ContextMgr.LoadContext((uint)GameFlowContextMgr.ContextUid.eUpsellScreenContext);
		return retVal;
	}

	private void SetPresence() {
	}

	/// <summary>
	/// Each frame while focused, executes the pending sequence and drops it once it is no longer
	/// ready, whatever its result.
	/// </summary>
	protected override void Run(float deltaTime) {
		base.Run(deltaTime);
		if(Context.FocusStatus != GFContextLib.GFContextFocusStatus.eUnfocusing && Context.FocusStatus != GFContextLib.GFContextFocusStatus.eUnfocused) {

			if(_runnableTask != null && _runnableTask.TaskStatus == GFAsyncLib.GFAsyncTask.Status.eReady) {
				_runnableTask.Execute(deltaTime);
				if(_runnableTask.TaskStatus != GFAsyncLib.GFAsyncTask.Status.eReady) {
					_runnableTask = null;
				}
			}
		}
	}
}
}
