/*
 * Runs the calendar screen while it is entered. On Enter it subscribes to the shared
 * CalendarView's events, reads the current season of the main user's franchise and shows the month
 * of the next game; from then on the view's events drive the month changes and the back
 * transition. Months are zero-based indexes (January is 0), so every DateTime month has 1
 * subtracted before it reaches the view or _currentMonth. The season read on Enter stays in
 * _season until Leave clears it.
 */
using System.Collections.Generic;
using GameFramework;
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The season calendar: shows the user's games month by month, with the results of the games
    /// played. It opens on the month of the next game; the triggers move between the months that
    /// have games, select jumps back to the next game, and back returns.
    /// </summary>
    public class CalendarComponent : MultiplayerManagerCallbackListenerComponent
    {
        private const int kMonthCount = 12;

        private readonly GameFlowContextMgr.ContextUid _prevContext;
        private Season _season;
        /// <summary>
        /// Zero-based index of the month on screen. It changes only when ShowMonth finds games, and
        /// it stays 0 if Enter found no game at all.
        /// </summary>
        private int _currentMonth;

        public CalendarComponent(GameFlowContextMgr.ContextUid prevContext)
            : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenEntered)
        {
            _prevContext = prevContext;
        }

        protected override GFAsyncTask Enter(uint aActionTask)
        {
            GFAsyncTask task = base.Enter(aActionTask);

            CalendarView view = UIScreenFactory.CalendarViewInstance;
            view.OnUIScreenViewEvent += OnUICallback;
            // The device that opened the screen may come as the context's user data; it becomes
            // the view's primary device, which GetDevice then reports.
            if (Context.UserData is Device)
            {
                view.PrimaryDevice = (Device)Context.UserData;
            }

            _season = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason;
            // Once the season is over NextGame is null, so the calendar falls back to LastGame;
            // with neither, no month is drawn.
            GameSchedule nextGame = _season.NextGame ?? _season.LastGame;
            if (nextGame != null)
            {
                view.SetNextGameDate(nextGame.Date.Day, nextGame.Date.Month - 1);
                ShowMonth(nextGame.Date.Month - 1);
            }
            return task;
        }

        protected override GFAsyncTask Leave(uint aActionTask)
        {
            base.Leave(aActionTask);
            UIScreenFactory.CalendarViewInstance.OnUIScreenViewEvent -= OnUICallback;
            _season = null;
            return AsyncTaskMgr.DoneInstance;
        }

        protected override Device GetDevice()
        {
            return UIScreenFactory.CalendarViewInstance.PrimaryDevice;
        }

        private void OnUICallback(UIEventID eventId, object obj)
        {
            switch (eventId)
            {
                case UIEventID.eMonthIncrease:
                    ShowNextMonthWithGames(1);
                    break;

                case UIEventID.eMonthDecrease:
                    ShowNextMonthWithGames(-1);
                    break;

                case UIEventID.eJumpMonth:
                {
                    GameSchedule nextGame = _season.NextGame;
                    // Only NextGame is used here, so the jump does nothing once the season is
                    // over, or when the view already shows that month.
                    if (nextGame != null && nextGame.Date.Month - 1 != _currentMonth)
                    {
                        ShowMonth(nextGame.Date.Month - 1);
                    }
                    break;
                }

                case UIEventID.eNavBack:
                {
                    Device device = ((UIScreenView)obj).PrimaryDevice;
                    // Unsubscribing before the back request keeps later view events from reaching
                    // this handler while the transition runs; Leave removes the handler again.
                    UIScreenFactory.CalendarViewInstance.OnUIScreenViewEvent -= OnUICallback;
                    ContextMgr.RequestContextBackTransition(0, 0, device);
                    break;
                }
            }
        }

        /// <summary>
        /// Moves to the nearest month in the direction that has a game; stays when there is none.
        /// </summary>
        private void ShowNextMonthWithGames(int direction)
        {
            // The loop stops at the year's edge. With direction +1 from month 3 it checks months 4
            // through 11, and if none has games it leaves the view unchanged and plays no sound.
            for (int month = _currentMonth + direction; month >= 0 && month < kMonthCount; month += direction)
            {
                if (HasGames(month))
                {
                    UISound.Play(UISound.SoundType.eSelect, direction > 0 ? UISound.SoundEvent.eIncrease : UISound.SoundEvent.eDecrease);
                    ShowMonth(month);
                    return;
                }
            }
        }

        private bool HasGames(int month)
        {
            foreach (GameSchedule game in _season.UserSchedule)
            {
                if (game.Date.Month - 1 == month)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The month's games in schedule order, with the scores of those already played.
        /// </summary>
        private void ShowMonth(int month)
        {
            List<GameSchedule> schedule = _season.UserSchedule;
            int gamesPlayed = _season.GamesPlayed;
            List<GameSchedule> games = new List<GameSchedule>();
            List<LWGameScore> results = new List<LWGameScore>();
            for (int gameNumber = 0; gameNumber < schedule.Count; ++gameNumber)
            {
                if (schedule[gameNumber].Date.Month - 1 != month)
                {
                    continue;
                }
                games.Add(schedule[gameNumber]);
                // A game counts as played when its index in UserSchedule is below GamesPlayed, so
                // results hold scores only for the month's first games: with 30 played and May
                // holding indexes 25 to 50, only games 25 to 29 get scores.
                if (gameNumber < gamesPlayed)
                {
                    results.Add(_season.GetGameScore(gameNumber));
                }
            }

            // A month without games leaves both _currentMonth and the view unchanged.
            if (games.Count == 0)
            {
                return;
            }
            _currentMonth = month;
            UIScreenFactory.CalendarViewInstance.SetVisualForMonth(games, results, _season.CurrentUserTeam, month);
        }
    }
}
