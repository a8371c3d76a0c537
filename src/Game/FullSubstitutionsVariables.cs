/*
 * Holds the scene references of the full substitutions screen, set in the Unity inspector, and
 * exposes each of them through a read-only property to the code that builds the screen. It also
 * relays animation ends: a clip calls OnAnimationCallback with an integer, which is cast to
 * eAnimationList and raised through OnAnimationFinished.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The widgets of the full substitutions screen: the four player lists (lineup, bench,
    /// bullpen, on the mound) with their headers, the scroll bars, and the info cards overlay.
    /// </summary>
    public class FullSubstitutionsVariables : MonoBehaviour
    {
        /// <summary>
        /// These values match the integers the animation clips pass to OnAnimationCallback, so 0
        /// means Intro and 1 means Outro; reordering them changes which clip maps to which value.
        /// </summary>
        public enum eAnimationList
        {
            Intro = 0,
            Outro
        }

        /// <summary>
        /// Starts with an empty delegate, so raising the event with no subscriber does not throw a
        /// null reference exception.
        /// </summary>
        public event System.Action<eAnimationList> OnAnimationFinished = delegate { };

        [SerializeField]
        private UILabel _screenTitle = null;
        [SerializeField]
        private UILabel _currentTeamTitle = null;
        /// <summary>
        /// The row copied for every player of a list.
        /// </summary>
        [SerializeField]
        private FullSubstitutionsRenderer _rendererPrefab = null;
        [SerializeField]
        private GameObject _lineupListContainer = null;
        [SerializeField]
        private GameObject _benchListContainer = null;
        [SerializeField]
        private GameObject _bullpenListContainer = null;
        [SerializeField]
        private GameObject _onTheMoundListContainer = null;
        [SerializeField]
        private FullSubstitutionsStats _lineupHeader = null;
        [SerializeField]
        private FullSubstitutionsStats _benchHeader = null;
        [SerializeField]
        private FullSubstitutionsStats _bullpenHeader = null;
        [SerializeField]
        private FullSubstitutionsStats _onTheMoundHeader = null;
        /// <summary>
        /// Only the bench and bullpen lists have scroll bars here; the lineup and on-the-mound
        /// lists have none.
        /// </summary>
        [SerializeField]
        private UIScrollBar _benchScrollbar = null;
        [SerializeField]
        private UIScrollBar _bullpenScrollbar = null;
        [SerializeField]
        private InfoCardsOverlay _infoCardsOverlay = null;
        [SerializeField]
        private Animator _animationController = null;

        public UILabel ScreenTitle { get { return _screenTitle; } }
        public UILabel CurrentTeamTitle { get { return _currentTeamTitle; } }
        /// <summary>
        /// Returns the prefab's GameObject rather than the renderer component, so reading this
        /// throws if the prefab is not assigned in the inspector.
        /// </summary>
        public GameObject RendererPrefab { get { return _rendererPrefab.gameObject; } }
        public GameObject LineupListContainer { get { return _lineupListContainer; } }
        public GameObject BenchListContainer { get { return _benchListContainer; } }
        public GameObject BullpenListContainer { get { return _bullpenListContainer; } }
        public GameObject OnTheMoundListContainer { get { return _onTheMoundListContainer; } }
        public FullSubstitutionsStats LineupHeader { get { return _lineupHeader; } }
        public FullSubstitutionsStats BenchHeader { get { return _benchHeader; } }
        public FullSubstitutionsStats BullpenHeader { get { return _bullpenHeader; } }
        public FullSubstitutionsStats OnTheMoundHeader { get { return _onTheMoundHeader; } }
        public UIScrollBar BenchScrollbar { get { return _benchScrollbar; } }
        public UIScrollBar BullpenScrollbar { get { return _bullpenScrollbar; } }
        public InfoCardsOverlay InfoCardsOverlay { get { return _infoCardsOverlay; } }
        public Animator AnimationController { get { return _animationController; } }

        /// <summary>
        /// Called by the animation clips when they end.
        /// </summary>
        public void OnAnimationCallback(int animationId)
        {
            // The integer is cast without a range check, so a value other than 0 or 1 is still
            // raised, as an enum value with no named member.
            OnAnimationFinished((eAnimationList)animationId);
        }
    }
}
