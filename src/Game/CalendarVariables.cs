/*
 * Holds the calendar screen's widgets, which are assigned in the Unity inspector, and exposes them
 * through read-only properties to the code that draws the month. It also turns the integer ids
 * sent by the animation clips into eAnimationList values and raises them to the subscribers of
 * OnAnimationFinished.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The widgets of the calendar screen.
    /// </summary>
    public class CalendarVariables : MonoBehaviour
    {
        /// <summary>
        /// The clips send plain integers that are cast to this enum, so Intro must stay 0 and Outro
        /// must stay 1.
        /// </summary>
        public enum eAnimationList
        {
            Intro,
            Outro
        }

        /// <summary>
        /// Starting with an empty delegate lets OnAnimationCallback raise the event when there is
        /// no subscriber, without a null check.
        /// </summary>
        public event System.Action<eAnimationList> OnAnimationFinished = delegate { };

        /// <summary>
        /// Every serialized field starts as null and is set in the inspector.
        /// </summary>
        [SerializeField]
        private UILabel _screenTitle = null;
        [SerializeField]
        private UILabel _monthLabel = null;
        [SerializeField]
        private UITexture _teamBackground = null;
        [SerializeField]
        private UILabel _sundayLabel = null;
        [SerializeField]
        private UILabel _mondayLabel = null;
        [SerializeField]
        private UILabel _tuesdayLabel = null;
        [SerializeField]
        private UILabel _wednesdayLabel = null;
        [SerializeField]
        private UILabel _thursdayLabel = null;
        [SerializeField]
        private UILabel _fridayLabel = null;
        [SerializeField]
        private UILabel _saturdayLabel = null;
        [SerializeField]
        private Transform _daySection = null;
        /// <summary>
        /// The day cell copied for every day of the grid.
        /// </summary>
        [SerializeField]
        private CalendarDayVariable _dayPrefab = null;
        [SerializeField]
        private UISprite _ltPrompt = null;
        [SerializeField]
        private UISprite _rtPrompt = null;
        [SerializeField]
        private UISwipeMonitor _dataSwipeMonitor = null;
        [SerializeField]
        private Animator _animationController = null;

        public UILabel ScreenTitle { get { return _screenTitle; } }
        public UILabel MonthLabel { get { return _monthLabel; } }
        public UITexture TeamBackground { get { return _teamBackground; } }
        public UILabel SundayLabel { get { return _sundayLabel; } }
        public UILabel MondayLabel { get { return _mondayLabel; } }
        public UILabel TuesdayLabel { get { return _tuesdayLabel; } }
        public UILabel WednesdayLabel { get { return _wednesdayLabel; } }
        public UILabel ThursdayLabel { get { return _thursdayLabel; } }
        public UILabel FridayLabel { get { return _fridayLabel; } }
        public UILabel SaturdayLabel { get { return _saturdayLabel; } }
        /// <summary>
        /// Parent of the day cells.
        /// </summary>
        public Transform DaySection { get { return _daySection; } }
        /// <summary>
        /// These three properties return the GameObject of the assigned component, so the field
        /// must be set in the inspector before any of them is read.
        /// </summary>
        public GameObject DayPrefab { get { return _dayPrefab.gameObject; } }
        public GameObject LtPrompt { get { return _ltPrompt.gameObject; } }
        public GameObject RtPrompt { get { return _rtPrompt.gameObject; } }
        /// <summary>
        /// Swipes on the days change the month.
        /// </summary>
        public UISwipeMonitor DataSwipeMonitor { get { return _dataSwipeMonitor; } }
        public Animator AnimationController { get { return _animationController; } }

        /// <summary>
        /// Called by the animation clips when they end.
        /// </summary>
        public void OnAnimationCallback(int animationId)
        {
            // The cast does no range check, so an id other than 0 or 1 reaches subscribers as an
            // unnamed enum value.
            OnAnimationFinished((eAnimationList)animationId);
        }
    }
}
