#define AT_HOME
using GFAsyncLib;
using GFContextLib;
namespace Game
{
	public class HomeRunSequenceComponent : MultiplayerGlobalDataListenerComponent
	{
		public HomeRunSequenceComponent()
			: base(new GFContextComponent.ActionTaskCount(0u, 0u, 1u, 1u, 1u, 1u), GFContextRunScope.eRunWhenEntered) { }

		private static readonly string kTeamAssetFilePath = "TeamSpecific/";
		private static readonly string kPrefabSuffix = "_Homerun_Prefab";
		private UnityEngine.GameObject _3dAnim;

		private GlobalData GlobalData { get { return ManagerSingleton<GlobalData>.Instance; } }

		protected override GFAsyncLib.GFAsyncTask Enter(uint aActionTask)
		{
			ManagerSingleton<SimulationManager>.Instance.SetPause(true);

			GameSetup gameSetup = GlobalData.GameSetup;
			UIScreenFactory.HomeRunSequenceViewInstance.OnUIScreenViewEvent += OnUICallback;
			eTeam teamScored = gameSetup.GetTeam(ManagerSingleton<BallGameModel>.Instance.GetOffenseSide());
			int[] runs = { ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(TeamSide.Away),
			ManagerSingleton<BallGameModel>.Instance.Score.GetTotalTeamRuns(TeamSide.Home) };
			eTeam[] teams = { gameSetup.GetTeam(TeamSide.Away), gameSetup.GetTeam(TeamSide.Home) };

			CYVERATeamInfo teamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(teamScored);

			UIScreenFactory.HomeRunSequenceViewInstance.SetHomeRunSequence(teamScored,
				teams, runs, ManagerSingleton<BallGameModel>.Instance.CurrentHomeRunTotal, ManagerSingleton<BallGameModel>.Instance.InningSide);

#if AT_HOME
			ManagerSingleton<BallGameModel>.Instance.FielderCollection.ForEach(
				(x) => x.SetPosition(new UnityEngine.Vector3(x.GetPosition().x, x.GetPosition().y - 100, x.GetPosition().z)));

			ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ForEach(
				(x) => x.SetPosition(new UnityEngine.Vector3(x.GetPosition().x, x.GetPosition().y - 100, x.GetPosition().z)));

			ManagerSingleton<BallGameModel>.Instance.UmpireCollection.ForEach(
				(x) => x.SetPosition(new UnityEngine.Vector3(x.GetPosition().x, x.GetPosition().y - 100, x.GetPosition().z)));
#endif

			return base.Enter(aActionTask);
		}

		protected override GFAsyncLib.GFAsyncTask Focus(uint aActionTask)
		{
			UIScreenFactory.HUDMenuViewInstance.uiObject.SetActive(false);
			UIScreenFactory.HomeRunSequenceViewInstance.uiObject.SetActive(true);
			return AsyncTaskMgr.DoneInstance;
		}

		protected override GFAsyncLib.GFAsyncTask Unfocus(uint aActionTask)
		{
			base.Unfocus(aActionTask);

			if (UIScreenFactory.HomeRunSequenceViewInstance != null)
			{
				UIScreenFactory.HomeRunSequenceViewInstance.uiObject.SetActive(false);
			}

			return AsyncTaskMgr.DoneInstance;
		}

		protected override GFAsyncLib.GFAsyncTask Leave(uint aActionTask)
		{
			base.Leave(aActionTask);
			return AsyncTaskMgr.DoneInstance;
		}

		protected override void Run(float aDeltaTime)
		{
			base.Run(aDeltaTime);
		}

		protected override GameFramework.Device GetDevice()
		{
			return UIScreenFactory.HomeRunSequenceViewInstance.PrimaryDevice;
		}
		#region events
		private void OnUICallback(UIEventID eventId, object obj)
		{
			switch (eventId)
			{
				case UIEventID.eHomeRunSequenceComplete:
					{
						UIScreenFactory.HomeRunSequenceViewInstance.OnUIScreenViewEvent -= OnUICallback;
						ContextMgr.RequestContextEnd();
						break;
					}
			}
		}

		private void OnDestructionCompleted()
		{
			UnityEngine.Resources.UnloadUnusedAssets();
		}
		#endregion
	}
}
