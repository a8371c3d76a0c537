/*
 * Runs two on-screen indicators and a ranked pause countdown. Save start and done events from each
 * added user's save files drive a counter and a minimum display time that keep the saving icon up.
 * Load events drive a counter that hides the fetching icon once every load is done. Update
 * advances the saving timer, refreshes the icon and ticks the pause timer. Each one-second tick
 * chains into OnRankedTimerFinished, which counts elapsed pause time, rearms itself and, at the
 * limit, shows the forfeit prompt and notifies the opponent over RPC.
 */
using GameFramework;
using Game.SaveGame;
using Operation = GameFramework.SaveGame.Operation;
namespace Game
{
	public class IndependantMenuView : UnityEngine.MonoBehaviour
	{
		enum Status
		{
			eNone,
			eSaving,
			eLoading
		}

		/// <summary>
		/// Hex colors placed in label markup by SetRankedTimer.
		/// </summary>
		private const string kNormalTimerColor = "ffffff";
		private const string kWarningTimerColor = "ff0000";
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject _savingIcon;
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject _fetchingLeaderboardIcon;
		[UnityEngine.SerializeField]
		private UIPanel _panel;

		private float _currentSavingTime;
		[UnityEngine.SerializeField]
		private float _minimumSavingTime = 3.0f;
		/// <summary>
		/// Starts true, so the icon is not forced on before any save begins.
		/// </summary>
		private bool _minimumSavingTimeReach = true;

		/// <summary>
		/// Number of outstanding loads; each start needs a matching done event for the fetching
		/// icon to hide.
		/// </summary>
		private uint _loadingItemCount;

		[UnityEngine.SerializeField]
		private UnityEngine.GameObject _rankedTimer;
		[UnityEngine.SerializeField]
		private UILabel _rankedTimerLabel;
		[UnityEngine.SerializeField]
		private UILabel _forfeitMessage;

		private const float kMaxPauseTime = 180f; // 3 minutes 
		private const float kOnlineDeltaTime = 1f;
		/// <summary>
		/// Added to the pause time already used whenever the countdown restarts after some time was
		/// spent.
		/// </summary>
		private const float kPenaltyPauseTime = 10f;
		/// <summary>
		/// At or below this many seconds remaining, the label switches to the warning color.
		/// </summary>
		private const int kWarningRemainingPauseTime = 30;
		/// <summary>
		/// Seconds of pause time used so far. StopRankedTimer keeps this value, and only
		/// ResetRankedTimer clears it.
		/// </summary>
		private float _currentPauseTime;
		/// <summary>
		/// Current one-second tick sequence; null means the countdown is not running.
		/// </summary>
		private GameFramework.Task _pauseTimer;
		public System.Action onShowForfeitPrompt;

		protected void Start()
		{
			ManagerSingleton<GlobalData>.Instance.Session.OnNewAddUser += OnNewAddUser;
			InitScreen();
		}

		protected void Update()
		{
			if (IsSavingIconVisible)
			{
				_currentSavingTime += UnityEngine.Time.deltaTime;
				if (_minimumSavingTimeReach == false
					&& _currentSavingTime >= _minimumSavingTime)
				{
					_minimumSavingTimeReach = true;
				}
			}

			ShowSavingIcon(IsSavingIconVisible);

			// The countdown advances only while Update ticks it with frame time.
			if (_pauseTimer != null)
			{
				_pauseTimer.Execute(UnityEngine.Time.deltaTime);
			}
		}

		public UnityEngine.GameObject RankedTimer
		{
			get
			{
				return _rankedTimer;
			}
		}
		public UILabel RankedTimerLabel
		{
			get
			{
				return _rankedTimerLabel;
			}
		}
		public UILabel ForfeitMessage
		{
			get
			{
				return _forfeitMessage;
			}
		}

		public UnityEngine.GameObject SavingIcon
		{
			get
			{
				return _savingIcon;
			}
		}

		public UnityEngine.GameObject FetchingLeaderboardIcon
		{
			get
			{
				return _fetchingLeaderboardIcon;
			}
		}

		public UIPanel Panel
		{
			get
			{
				return _panel;
			}
		}

		/// <summary>
		/// Cached icon state. Starting true makes InitScreen's call actually deactivate the icon.
		/// </summary>
		private bool __savingIconVisible = true;

		public bool IsSavingIconVisible
		{
			// Example: if a save finishes after 1 s, the pile drops to 0, but the icon stays until
			// 3 s pass and Update sets _minimumSavingTimeReach.
			get { return !_minimumSavingTimeReach || _savingIconPile > 0; }
		}
		private void ShowSavingIcon(bool visible)
		{
			// SetActive is called only when the visibility changes.
			if (__savingIconVisible != visible)
			{
				__savingIconVisible = visible;

				// Sets the icon from visible, so it stays on until the minimum time has run.
				SavingIcon.SetActive(visible);
			}
		}

		/// <summary>
		/// Subscribes to the save and load events of whichever save files the new user has.
		/// </summary>
		private void OnNewAddUser(User newUser, bool isMainUser)
		{
			if (newUser.SaveFileOptions != null)
			{
				newUser.SaveFileOptions.OnSaveStart += OnSaveStart;
				newUser.SaveFileOptions.OnSaveDone += OnSaveDone;

				newUser.SaveFileOptions.OnLoadStart += OnLoadStart;
				newUser.SaveFileOptions.OnLoadDone += OnLoadSaveFileOptionsDone;
			}

			if (newUser.SaveFileGameProgress != null)
			{
				newUser.SaveFileGameProgress.OnSaveStart += OnSaveStart;
				newUser.SaveFileGameProgress.OnSaveDone += OnSaveDone;

				newUser.SaveFileGameProgress.OnLoadStart += OnLoadStart;
				newUser.SaveFileGameProgress.OnLoadDone += OnLoadSaveFileGameProgressDone;
			}
		}

		private int _savingIconPile;
		public void RequestSavingIcon(bool aShow)
		{
			// Counts overlapping show requests, so two saves need two hides. The clamp stops extra
			// hide requests from going below zero.
			_savingIconPile = UnityEngine.Mathf.Clamp(_savingIconPile + (aShow ? 1 : -1), 0, int.MaxValue);
			ShowSavingIcon(IsSavingIconVisible);
		}

		public bool IsSavingLoadingIconActive()
		{
			return SavingIcon.activeSelf;
		}

		private void InitScreen()
		{
			ShowSavingIcon(false);
			ShowFetchingLeaderboardIcon(false);
		}

		private void OnSaveStart()
		{
			// Restarting the clock on every save gives each save its own minimum display time.
			_currentSavingTime = 0;
			_minimumSavingTimeReach = false;
			RequestSavingIcon(true);
		}

		private void OnSaveDone(Operation.eResult result, object context)
		{
			RequestSavingIcon(false);
		}

		private void OnLoadStart()
		{
			++_loadingItemCount;
			ShowFetchingLeaderboardIcon(true);
		}

		private void OnLoadSaveFileOptionsDone(Game.SaveGame.Options newObj, Operation.eResult result, object userData)
		{
			--_loadingItemCount;
			// The icon hides only when the last of the overlapping options and progress loads
			// finishes.
			if (_loadingItemCount == 0)
			{
				LoadCompleted();
			}
		}

		private void OnLoadSaveFileGameProgressDone(Game.SaveGame.GameProgress newObj, Operation.eResult result, object userData)
		{
			--_loadingItemCount;
			if (_loadingItemCount == 0)
			{
				LoadCompleted();
			}
		}

		private void LoadCompleted()
		{
			ShowFetchingLeaderboardIcon(false);
		}



		public void ShowFetchingLeaderboardIcon(bool aShow)
		{
			FetchingLeaderboardIcon.SetActive(aShow);
		}

		public void SetRankedTimerVisibility(bool isVisible)
		{
			RankedTimer.SetActive(isVisible);

			if (!isVisible)
			{
				RankedTimerLabel.text = string.Empty;
			}
		}

		public void SetRankedTimer(int second, bool warningActive = true)
		{
			// With warningActive set, 30 uses the warning color and 31 the normal one. With it
			// unset, the normal color is always used.
			string color = (second <= kWarningRemainingPauseTime && warningActive == true) ? kWarningTimerColor : kNormalTimerColor;
			RankedTimerLabel.text = "[" + color + "]" + second.ToString() + "[-] ";
		}

		public void StartRankedTimer()
		{
			// Apply 10 second penalty
			if (_currentPauseTime > 0)
			{
				_currentPauseTime += kPenaltyPauseTime;
			}

			// Example: 50 s used before this pause becomes 60 s, so the countdown restarts at 120.
			// With 175 s used, the penalty reaches the limit and the forfeit branch runs at once.
			if (_currentPauseTime >= kMaxPauseTime)
			{
				OnRankedTimerFinished();
			}
			else
			{
				UpdateRankedTimer(UnityEngine.Mathf.RoundToInt(kMaxPauseTime - _currentPauseTime));
			}
		}

		public void StopRankedTimer()
		{
			// Keeps _currentPauseTime, so a later start resumes from the time already used, plus
			// the penalty.
			_pauseTimer = null;
		}

		public void ResetRankedTimer()
		{
			StopRankedTimer();
			_currentPauseTime = 0;
		}

		private void UpdateRankedTimer(int seconds)
		{
			// One tick waits kOnlineDeltaTime seconds, then calls OnRankedTimerFinished, which
			// builds the next tick. The countdown is therefore a chain of one-second sequences.
			_pauseTimer = new TaskSequence(new GameFramework.Task[]
				{
					new TimerTask(kOnlineDeltaTime, true),
					new DelegateTask(() => OnRankedTimerFinished())
				});

			SetRankedTimer(seconds, true);

			// Offline, the timer is dropped and the used time cleared right after the label is
			// set, so the countdown runs only while connected.
			if (MultiplayerManager.IsConnected)
			{
				ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_IndependantMenu_UpdateRankedOpponentTimer", UnityEngine.RPCMode.Others, new object[] { seconds });
			}
			else
			{
				ResetRankedTimer();
			}
		}

		private void OnRankedTimerFinished()
		{
			// Each tick counts one second of pause.
			_currentPauseTime += 1;
			int seconds = UnityEngine.Mathf.RoundToInt(kMaxPauseTime - _currentPauseTime);

			if (_currentPauseTime >= kMaxPauseTime)
			{
				_pauseTimer = null;
				// Clamped to the limit, so a later StartRankedTimer goes straight to this forfeit
				// branch.
				_currentPauseTime = kMaxPauseTime;

				SetRankedTimer(0, true);
				SetForfeitMessage(UILocalization.kRanked_ForfeitOpportunity);
				SetForfeitMessageVisibility(true);
				if (onShowForfeitPrompt != null)
				{
					onShowForfeitPrompt();
				}

				if (MultiplayerManager.IsConnected)
				{
					// Opponents receive a final zero and then a separate timer-over notice.
					ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_IndependantMenu_UpdateRankedOpponentTimer", UnityEngine.RPCMode.Others, new object[] { 0 });
					ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_IndependantMenu_RankedOpponentTimerOver", UnityEngine.RPCMode.Others, new object[] { });
				}
			}
			else
			{
				UpdateRankedTimer(seconds);
			}
		}

		public void SetForfeitMessageVisibility(bool isVisible)
		{
			ForfeitMessage.gameObject.SetActive(isVisible);
		}
		public void SetForfeitMessage(string msg)
		{
			ForfeitMessage.text = msg;
		}
	}
}
