using UnityEngine;

namespace Game
{
    /// <summary>
    /// The widgets of one day cell of the calendar.
    /// </summary>
    public class CalendarDayVariable : MonoBehaviour
    {
        [SerializeField]
        private UISprite _background = null;
        [SerializeField]
        private UISprite _highlight = null;
        [SerializeField]
        private UISprite _currentDay = null;
        [SerializeField]
        private UILabel _dayNumber = null;
        [SerializeField]
        private GameObject _gameDaySection = null;
        [SerializeField]
        private UITexture _teamIcon = null;
        [SerializeField]
        private UILabel _gameInfo = null;
        [SerializeField]
        private UILabel _gameVS = null;

        public UISprite Background { get { return _background; } }
        public UISprite Highlight { get { return _highlight; } }
        /// <summary>
        /// The mark of today's cell.
        /// </summary>
        public UISprite CurrentDay { get { return _currentDay; } }
        public UILabel DayNumber { get { return _dayNumber; } }
        /// <summary>
        /// What is shown only on a game day.
        /// </summary>
        public GameObject GameDaySection { get { return _gameDaySection; } }
        /// <summary>
        /// The opponent's logo.
        /// </summary>
        public UITexture TeamIcon { get { return _teamIcon; } }
        public UILabel GameInfo { get { return _gameInfo; } }
        public UILabel GameVS { get { return _gameVS; } }
    }
}
