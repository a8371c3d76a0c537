/*
 * Holds the inspector-assigned references for the home-run screen, which HomeRunSequenceView reads
 * through read-only accessors. The enums serve as array indices for the score labels, label
 * containers and animators. eAnimationList values are written to the animator and come back as
 * plain ints through OnAnimationCallback.
 */
using UnityEngine;

namespace Game
{
	public class HomeRunSequenceVariables : MonoBehaviour
	{
		/// <summary>
		/// Indexes TeamScores: the previous and new score for each side, four labels in all.
		/// </summary>
		public enum eHomeRunSequenceScores
		{
			PrevAwayScore = 0,
			PrevHomeScore,
			NewAwayScore,
			NewHomeScore
		}

		/// <summary>
		/// OnAnimationCallback casts incoming ints to these values, so the ints the clips send must
		/// match them.
		/// </summary>
		public enum eAnimationList
		{
			None = -1,

			Intro = 0,
			Outro,
			RollText = 99
		}

		/// <summary>
		/// Indexes HomeRunSequenceAnimators.
		/// </summary>
		public enum eAnimationControllers
		{
			HRS2D = 0
		}

		/// <summary>
		/// Indexes LabelContainers.
		/// </summary>
		public enum eHRSSide
		{
			Away = 0,
			Home
		}

		// Animators
		[SerializeField]
		private Animator[] _homeRunSequenceAnimators = null;

		// Team Textures
		[SerializeField]      // Logos
		private UITexture[] _teamTextures = null;
		[SerializeField]
		private UITexture[] _teamOutlines = null;
		[SerializeField]
		private UILabel[] _teamScores = null;
		[SerializeField]
		private UILabel _distLabel = null;
		[SerializeField]
		private GameObject[] _labelContainers = null; // Bottom Score Labels

		[SerializeField]
		private GameObject _uiLights = null;
		[SerializeField]
		private HomeRunSetPiece _homeRunSetPiece = null;

		// Events
		public event System.Action<eAnimationList> OnAnimationFinished = (a) => { };

		// Accessors
		public Animator[] HomeRunSequenceAnimators { get { return _homeRunSequenceAnimators; } }

		public UITexture[] TeamTextures { get { return _teamTextures; } }

		public UITexture[] TeamOutlines { get { return _teamOutlines; } }

		public UILabel[] TeamScores { get { return _teamScores; } }

		public UILabel DistLabel { get { return _distLabel; } }

		public GameObject[] LabelContainers { get { return _labelContainers; } }

		public GameObject UILights { get { return _uiLights; } }

		public HomeRunSetPiece HomeRunSetPiece { get { return _homeRunSetPiece; } }

		// Methods
		public void OnAnimationCallback(int animationId)
		{
			// Animation callbacks supply a plain int, which is cast here. The event's empty
			// default handler means raising it needs no null check.
			OnAnimationFinished((eAnimationList)animationId);
		}

		private void Awake()
		{
		}
	}
}
