/*
 * Runs the leaderboard screen. Entry hooks UI, speech-back and force-end events, starts menu music
 * if needed, and loads the top performers board sorted by wins. Each board request is a coroutine
 * on the GlobalData singleton: it fetches the current player's stats, waits for them or for an
 * error, then fetches a page of entries and hands it to the view. The coroutines share a running
 * counter, which Run uses to clear the view's retrieving flag, and a loading counter that disables
 * input during fetches. Run also handles sign-out, fetch errors and left/right stick input that
 * cycles the sorting column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameFramework;
using GFAsyncLib;
using GFContextLib;
using UnityEngine;

namespace Game
{
	public class LeaderboardComponent : MultiplayerManagerCallbackListenerComponent
	{
		public LeaderboardComponent() : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenEntered) { }

		/// <summary>
		/// Each set also pushes the value to the view, so the field and the view stay in step.
		/// </summary>
		public LeaderboardView.eFilterType FilterType 
		{
			get { return _filterType; }
			set 
			{
				_filterType = value;
				UIScreenFactory.LeaderboardViewInstance.SetLeaderboardFilterType(_filterType);
			}
		}

		public LeaderboardView.eSortingStats SortingColumn
		{
			get { return _sortingColumn; }
			set
			{
                _sortingColumn = value;
				UIScreenFactory.LeaderboardViewInstance.SetLeaderboardSortingColumn(_sortingColumn);
			}
		}

		private bool IsOnline
		{
			get { return UIScreenFactory.LeaderboardViewInstance.ShowingSinglePlayer == false; }
		}

		protected override GFAsyncTask Enter(uint aActionTask)
		{
			_isEndContextForced = false;
			_isEntered = true;
		    ManagerSingleton<BootManager>.Instance.OnForceContextEnd += OnForceContextEnd;
			UIScreenFactory.LeaderboardViewInstance.OnUIScreenViewEvent += OnUICallback;
			// The base task is ignored; entry always reports done at once.
			base.Enter(aActionTask);

			GlobalSpeechHelper.onBack += BackNavigation;

			if (!ManagerSingleton<AudioScripts>.Instance.IsMusicPlaying(ManagerSingleton<AudioScripts>.Instance.MusicMenus.AudioID))
				ManagerSingleton<AudioScripts>.Instance.MusicMenus.Play();

			// Reset on each entry because the coroutines and Run rely on these flags starting
			// false and the counters starting at zero.
			_signInRequested = false;
			_directionalInputPressed = false;
            _errorOnRetrieveStats = false;
			_runningCoroutines = 0;
			_loadingCounter = 0;

			InitScreen();

			return AsyncTaskMgr.DoneInstance;
		}

		protected override GFAsyncTask Leave(uint aActionTask)
		{
			// Decrements the loading counter once and, if it reaches zero, re-enables input and
			// hides the fetching icon before the view callbacks are removed.
			ResetLoadingScreen();
			UIScreenFactory.LeaderboardViewInstance.OnUIScreenViewEvent -= OnUICallback;
			base.Leave(aActionTask);
			_isEntered = false;
			GlobalSpeechHelper.onBack -= BackNavigation;

			_currentPlayerData = null;
			_currentSelection = null;
		    ManagerSingleton<BootManager>.Instance.OnForceContextEnd -= OnForceContextEnd;

			return AsyncTaskMgr.DoneInstance;
		}

		/// <summary>
		/// Unhooks this screen's UI and back handlers before the base handling of a new connection
		/// runs.
		/// </summary>
		protected override void GenericOnConnectedToSomeone()
		{
			UIScreenFactory.LeaderboardViewInstance.OnUIScreenViewEvent -= OnUICallback;
			GlobalSpeechHelper.onBack -= BackNavigation;
			base.GenericOnConnectedToSomeone();
		}

		protected override Device GetDevice()
		{
			return UIScreenFactory.LeaderboardViewInstance.PrimaryDevice;
		}
		
        protected override void Run(float aDeltaTime)
        {
            base.Run(aDeltaTime);
            // Once the context is being force-ended, Run does nothing further, so no message boxes
            // or transitions are raised.
            if (_isEndContextForced)
                return;

            if( _errorOnRetrieveStats && _runningCoroutines < 0)
                return;

			// The retrieving flag set by RetrieveStats is cleared only when no retrieval coroutine
			// is still counted.
			if (_runningCoroutines == 0)
				UIScreenFactory.LeaderboardViewInstance.RetrievingStats = false;

            if (_signInRequested)
                return;

			// A signed-out user gets one message box and one transition away; _signInRequested
			// keeps this from repeating on later frames.
			if( !Core.IsUserSignedIn((uint)User.Device, true) )
			{
				_signInRequested = true;
                Core.MessageBox(UILocalization.kSignedOut_Title, UILocalization.kSignedOut_NoLeaderboards);

				// From the season hub the back stack cannot be used, so the transition goes
				// straight to the top menu.
				if(ContextMgr.PreviousContextUid == (int)GameFlowContextMgr.ContextUid.eSeasonHubContext)
					ContextMgr.RequestContextTransition ((uint)GameFlowContextMgr.ContextUid.eXblaMainMenuContext, 0, UIScreenFactory.LeaderboardViewInstance.PrimaryDevice, true);
				else
					ContextMgr.RequestContextBackTransition(0, 0, UIScreenFactory.LeaderboardViewInstance.PrimaryDevice);
				return;
			}
            
			// An error flagged by a coroutine is shown once, cleared, and followed by a back
			// transition.
			if (_errorOnRetrieveStats)
			{
				_errorOnRetrieveStats = false;
                Core.MessageBox(UILocalization.kErrorTitle, UILocalization.kWarningServiceUnavailable);
				ContextMgr.RequestContextBackTransition(0, 0, UIScreenFactory.LeaderboardViewInstance.PrimaryDevice);
				return;
			}
			
			// Stick input is read only while the context is neither unfocused nor unfocusing.
			if(Context.FocusStatus != GFContextFocusStatus.eUnfocused && Context.FocusStatus != GFContextFocusStatus.eUnfocusing)
			{
				// After one step the latch holds until the stick returns to no quadrant, so
				// holding left or right moves the column only once.
				if(_directionalInputPressed)
				{
					if( InputUtils.GetInputQuadrant((int)Context.UserData) == InputUtils.eInputQuadrant.None )
						_directionalInputPressed = false;
				}
				else if( InputUtils.GetInputQuadrant((int)Context.UserData) == InputUtils.eInputQuadrant.Left)
				{
                    // Left steps to the previous column and wraps from StatWins to StatWhip; Right
                    // below does the reverse, wrapping StatWhip to StatWins.
                    SortingColumn = SortingColumn == LeaderboardView.eSortingStats.StatWins
						? LeaderboardView.eSortingStats.StatWhip
						: (LeaderboardView.eSortingStats)(SortingColumn - 1);
					_directionalInputPressed = true;
				}
				else if( InputUtils.GetInputQuadrant((int)Context.UserData) == InputUtils.eInputQuadrant.Right)
				{
                    SortingColumn = SortingColumn == LeaderboardView.eSortingStats.StatWhip
						? LeaderboardView.eSortingStats.StatWins
						: (LeaderboardView.eSortingStats)(SortingColumn + 1);
					_directionalInputPressed = true;
				}
			}
		}
        
		/// <summary>
		/// Unhooks both back sources before requesting the back transition, so a second back event
		/// cannot request another one.
		/// </summary>
		private void BackNavigation()
		{
			UIScreenFactory.LeaderboardViewInstance.OnUIScreenViewEvent -= OnUICallback;
			GlobalSpeechHelper.onBack -= BackNavigation;
			ContextMgr.RequestContextBackTransition(0, 0, UIScreenFactory.LeaderboardViewInstance.PrimaryDevice);
		}

		private void OnUICallback(UIEventID eventId, object obj)
		{
			switch(eventId)
			{
				case UIEventID.eItemSelection:
					EventData.ItemSelectionData itemSelectionData = obj as EventData.ItemSelectionData;
					LeaderboardData data = itemSelectionData.Object as LeaderboardData;
					_currentSelection = data;
					break;
				case UIEventID.eNavBack:
					BackNavigation();
					break;
				case UIEventID.eLeaderboardFilterTypeDecreased:
				{
					SortingColumn = LeaderboardView.eSortingStats.StatWins;
					UISound.Play( UISound.SoundType.eSelect, UISound.SoundEvent.eDecrease, true );
					// Steps the filter back, wrapping TopPerformers to AroundYou; the increase
					// case wraps AroundYou to TopPerformers. Both reset sorting to wins before
					// refetching.
					LeaderboardView.eFilterType newFilterType = (FilterType == LeaderboardView.eFilterType.TopPerformers ? LeaderboardView.eFilterType.AroundYou : FilterType - 1);
					FilterType = newFilterType;
					RetrieveStats();
					break;
				}
				case UIEventID.eLeaderboardFilterTypeIncreased:
				{
					_currentSelection = null;
					SortingColumn = LeaderboardView.eSortingStats.StatWins;
					UISound.Play( UISound.SoundType.eSelect, UISound.SoundEvent.eIncrease, true );
					LeaderboardView.eFilterType newFilterType = (FilterType == LeaderboardView.eFilterType.AroundYou ? LeaderboardView.eFilterType.TopPerformers : FilterType + 1);
					FilterType = newFilterType;
					RetrieveStats();
					break;
				}
				// Only clears the selection and refetches with the current FilterType and
				// SortingColumn.
				case UIEventID.eLeaderboardSortingStats:
				{
					_currentSelection = null;
					RetrieveStats();
					UISound.Play( UISound.SoundType.eSelect, UISound.SoundEvent.eGeneric, true );
					break;
				}
				
			}
		}
        
		private void RetrieveStats()
		{
			// Cleared again by Run once the coroutine counter drops back to zero.
			UIScreenFactory.LeaderboardViewInstance.RetrievingStats = true;

			switch(FilterType)
			{
				case LeaderboardView.eFilterType.TopPerformers:
                    // The coroutines run on the GlobalData singleton, so they are not tied to this
                    // component and nothing in Leave stops them.
                    ManagerSingleton<GlobalData>.Instance.StartCoroutine(RetrieveTopPerformersStats());
					break;
				case LeaderboardView.eFilterType.AroundYou:
                    ManagerSingleton<GlobalData>.Instance.StartCoroutine(RetrieveAroundYouStats());
					break;
				case LeaderboardView.eFilterType.Friends:
                    ManagerSingleton<GlobalData>.Instance.StartCoroutine(RetrieveFriendsStats());
					break;
			}
		}
        
		private IEnumerator RetrieveCurrentPlayerStats()
		{
			_runningCoroutines++;
			ShowLoadingScreen();
			// Nulled first; StartCoroutine runs this body up to its first yield at once, so the
			// callers' wait loops see null until this fetch finishes.
			_currentPlayerData = null;

			LeaderboardData.eBoardId boardId = _sortingStatsToBoardIdDict[SortingColumn];

            Game.Leaderboard.RetrieveUserStatsTask task = new Game.Leaderboard.RetrieveUserStatsTask((uint)User.Device, boardId, false);
			// Steps the task once per frame with the frame's delta time until it leaves the
			// Running state.
			while (task.Execute(Time.deltaTime) == Task.Status.Running)
			{
                yield return 0;
			}
            
			if( task.Status == Task.Status.Failed )
			{
                Debug.LogWarning( "RetrieveCurrentPlayerStats failed");
                // After a failure the error flag is set half a second later; the waiting list
                // coroutine and Run then react to it.
                yield return new WaitForSeconds(0.5f);

				_errorOnRetrieveStats = true;
			}
			else
            {
				_currentPlayerData = task.Stats;
                // The player's own row becomes the current selection.
                _currentSelection = _currentPlayerData;

				UIScreenFactory.LeaderboardViewInstance.SetCurrentPlayerData(_currentPlayerData);
			}

            task.Dispose();
            task = null;
            
			HideLoadingScreen();
			
			// Clamped so the counter never goes below zero.
			_runningCoroutines--;
			if( _runningCoroutines < 0 )
				_runningCoroutines = 0;
		}
        
		private IEnumerator RetrieveTopPerformersStats()
		{
			_runningCoroutines++;
            ManagerSingleton<GlobalData>.Instance.StartCoroutine(RetrieveCurrentPlayerStats());

			// Waits for the current player's stats; if that fetch fails, this coroutine undoes its
			// own count and ends without fetching the list.
			while( _currentPlayerData == null )
			{
				if( _errorOnRetrieveStats )
				{
					_runningCoroutines--;
					if( _runningCoroutines < 0 )
						_runningCoroutines = 0;
					yield break;
				}
				
				yield return 0;
			}

			ShowLoadingScreen();


			LeaderboardData.eBoardId boardId = _sortingStatsToBoardIdDict[SortingColumn];

            // Top performers always start at rank 1.
            Game.Leaderboard.RetrieveStatsByRankTask task = new Game.Leaderboard.RetrieveStatsByRankTask((uint)User.Device, (uint)1, boardId, false);
            while (task.Execute(Time.deltaTime) == Task.Status.Running)
			{
				yield return 0;
			}

			List<LeaderboardData> data;
			if( task.Status == Task.Status.Failed )
			{
                yield return new WaitForSeconds(0.5f);
				_errorOnRetrieveStats = true;
				data = new List<LeaderboardData>();
			}
			else
            {
				// An empty result gives an empty list; the view receives it with false as the
				// second argument, while AroundYou passes true.
				data = task.Stats.Length > 0 ? new List<LeaderboardData>(task.Stats) : new List<LeaderboardData>();
				UIScreenFactory.LeaderboardViewInstance.SetLeaderboardMenu(data, false);
			}

            task.Dispose();
            task = null;
			
			HideLoadingScreen();
			
			_runningCoroutines--;
			if( _runningCoroutines < 0 )
				_runningCoroutines = 0;
		}    
        
		private IEnumerator RetrieveAroundYouStats()
		{
			_runningCoroutines++;
            ManagerSingleton<GlobalData>.Instance.StartCoroutine(RetrieveCurrentPlayerStats());
			
			while( _currentPlayerData == null )
			{
				if( _errorOnRetrieveStats )
				{
					_runningCoroutines--;
					if( _runningCoroutines < 0 )
						_runningCoroutines = 0;
					yield break;
				}
				
				yield return 0;
			}

			ShowLoadingScreen();

			// Starts 50 ranks above the player, floored at 1: rank 120 starts at 70, rank 30 gives
			// -20 and starts at 1, and an unranked player (0) starts at 1.
			uint rank = (uint)Math.Max((int)_currentPlayerData.Rank - 50, 1);
			LeaderboardData.eBoardId boardId = _sortingStatsToBoardIdDict[SortingColumn];

            Game.Leaderboard.RetrieveStatsByRankTask task = new Game.Leaderboard.RetrieveStatsByRankTask((uint)User.Device, rank, boardId, false);
            while (task.Execute(Time.deltaTime) == Task.Status.Running)
			{
				yield return 0;
			}
			
			List<LeaderboardData> data;
			if( task.Status == Task.Status.Failed )
			{
                yield return new WaitForSeconds(0.5f);
				_errorOnRetrieveStats = true;
                data = new List<LeaderboardData>();
			}
			else
            {
				data = task.Stats.Length > 0 ? new List<LeaderboardData>(task.Stats) : new List<LeaderboardData>();

				//Add the User if not ranked
				if( _currentPlayerData.Rank == 0 )
				{
					// The unranked player is appended with a rank one past the list, so 25 entries
					// give rank 26.
					_currentPlayerData.Rank = (uint)(data.Count + 1);
					data.Add(_currentPlayerData);
				}

				UIScreenFactory.LeaderboardViewInstance.SetLeaderboardMenu(data, true);
			}

            task.Dispose();
            task = null;
			
			HideLoadingScreen();
			
			_runningCoroutines--;
			if( _runningCoroutines < 0 )
				_runningCoroutines = 0;
		}
        
		/// <summary>
		/// Follows the same flow as the other retrievals, using the friends task for the current
		/// column's board.
		/// </summary>
		private IEnumerator RetrieveFriendsStats(LeaderboardView.eFilterType filterType = LeaderboardView.eFilterType.Friends)
		{
			_runningCoroutines++;
            ManagerSingleton<GlobalData>.Instance.StartCoroutine(RetrieveCurrentPlayerStats());

			while( _currentPlayerData == null )
			{
				if( _errorOnRetrieveStats )
				{
					_runningCoroutines--;
					if( _runningCoroutines < 0 )
						_runningCoroutines = 0;
					yield break;
				}
				
				yield return 0;
			}

			ShowLoadingScreen();

            Game.Leaderboard.RetrieveStatsByFriendsTask task = new Game.Leaderboard.RetrieveStatsByFriendsTask((uint)User.Device, _sortingStatsToBoardIdDict[SortingColumn], false);

            while (task.Execute(Time.deltaTime) == Task.Status.Running)
			{
				yield return 0;
			}
			
			List<LeaderboardData> data;
			if( task.Status == Task.Status.Failed )
			{
                yield return new WaitForSeconds(0.5f);
				_errorOnRetrieveStats = true;
				data = new List<LeaderboardData>();
			}
			else
            {
				data = task.Stats.Length > 0 ? new List<LeaderboardData>(task.Stats) : new List<LeaderboardData>();
				UIScreenFactory.LeaderboardViewInstance.SetLeaderboardMenu(data, false);
			}

            task.Dispose();
            task = null;
			
			HideLoadingScreen();
			
			_runningCoroutines--;
			if( _runningCoroutines < 0 )
				_runningCoroutines = 0;
		}
        
		private void ShowLoadingScreen()
		{
			// Only the first of nested shows acts: it shows the fetching icon, disables all input,
			// unhooks speech back and starts the view's loading state.
			if(_loadingCounter==0)
			{
				IndependantMenuView controller =  GameObject.FindGameObjectWithTag(_kUITag).GetComponentInChildren<IndependantMenuView>();
				controller.ShowFetchingLeaderboardIcon(true);
				
				InputManagerAbstractionLayer.Instance.InputsEnabled = false;
				GlobalSpeechHelper.onBack -= BackNavigation;
                UIScreenFactory.LeaderboardViewInstance.StartLoading();
			}
			_loadingCounter++;
		}

		private void ResetLoadingScreen()
		{
			_loadingCounter--;
			// The counter is clamped to zero so extra resets, such as the one in Leave, cannot
			// leave it negative.
			if(_loadingCounter<=0)
			{
				_loadingCounter = 0;
				InputManagerAbstractionLayer.Instance.InputsEnabled = true;
				IndependantMenuView controller = GameObject.FindGameObjectWithTag(_kUITag).GetComponentInChildren<IndependantMenuView>();
				controller.ShowFetchingLeaderboardIcon(false);
                if (UIScreenFactory.LeaderboardViewInstance != null)
					UIScreenFactory.LeaderboardViewInstance.StopLoading();
			}
		}

		private void HideLoadingScreen()
		{
			// Back is re-hooked on every hide while the screen is entered, even when the counter
			// stays above zero; it is removed first so it is never added more than once.
			GlobalSpeechHelper.onBack -= BackNavigation;
			if (_isEntered)
				GlobalSpeechHelper.onBack += BackNavigation;
			ResetLoadingScreen();
		}
        
		/// <summary>
		/// Resets the view to top performers sorted by wins and starts that fetch;
		/// _currentPlayerData is cleared so the fetch waits for fresh player stats.
		/// </summary>
		private void InitScreen()
		{
			FilterType = LeaderboardView.eFilterType.TopPerformers;
			SortingColumn = LeaderboardView.eSortingStats.StatWins;
			_currentPlayerData = null;
            ManagerSingleton<GlobalData>.Instance.StartCoroutine(RetrieveTopPerformersStats());
		}

        private void OnForceContextEnd()
        {
            _isEndContextForced = true;
        }
        
        LeaderboardView.eFilterType _filterType;
        LeaderboardView.eSortingStats _sortingColumn;
        bool _directionalInputPressed;
        bool _signInRequested;
        bool _errorOnRetrieveStats;
        int _loadingCounter;

        /// <summary>
        /// Maps each sorting column to the board id used by every stats request.
        /// </summary>
        Dictionary<LeaderboardView.eSortingStats, LeaderboardData.eBoardId> _sortingStatsToBoardIdDict;
			
        const string _kUITag = "UIIndependantMenu";
		
		LeaderboardData _currentPlayerData;
		LeaderboardData _currentSelection;
        /// <summary>
        /// The count of live retrieval coroutines; an outer retrieval and its inner current-player
        /// fetch each add one.
        /// </summary>
        int _runningCoroutines;
        bool _isEndContextForced;
        bool _isEntered;

        User User { get { return ManagerSingleton<GlobalData>.Instance.Session.MainUser; } }
	}
}
