/*
 * Holds the postseason bracket screen's widgets, which are assigned in the inspector, and passes
 * animation events on to listeners. An animation event calls OnAnimationCallback with an integer.
 * That integer is cast to eAnimationList and raised through OnAnimationFinished, so a view can
 * subscribe and react when a clip such as Outro ends.
 */
using UnityEngine;
using System;

namespace Game
{
	public class PostSeasonVariables : MonoBehaviour
	{
		/// <summary>
		/// Animation events send these values as plain integers: 0 is Idle, 1 is Intro and 2 is
		/// Outro.
		/// </summary>
		public enum eAnimationList
		{
			Idle = 0,

			Intro,

			Outro,
		}

		public UILabel Title;

		public GameObject AWCTeam1;
		public GameObject AWCTeam2;

		public GameObject ALDS1Team1;
		public GameObject ALDS1Team2;
		public GameObject ALDS2Team1;
		public GameObject ALDS2Team2;

		public GameObject ALCSTeam1;
		public GameObject ALCSTeam2;

		public GameObject NWCTeam1;
		public GameObject NWCTeam2;

		public GameObject NLDS1Team1;
		public GameObject NLDS1Team2;
		public GameObject NLDS2Team1;
		public GameObject NLDS2Team2;

		public GameObject NLCSTeam1;
		public GameObject NLCSTeam2;

		public UILabel WorldSeriesGameNumber;

		public UILabel WSTeamName1;
		public UILabel WSTeamName2;
		public UILabel WSTeamScore1;
		public UILabel WSTeamScore2;

		public GameObject VSEmpty;
		public GameObject VS;
	
		public GameObject ALTeam;
		public GameObject ALNoTeam;
		public GameObject ALWinIcon;
		public UITexture ALTeamIcon;
		public UISprite ALTeamColor;
		public UILabel ALTeamCity;
		public UILabel ALTeamName;

		public GameObject NLTeam;
		public GameObject NLNoTeam;
		public GameObject NLWinIcon;
		public UITexture NLTeamIcon;
		public UISprite NLTeamColor;
		public UILabel NLTeamCity;
		public UILabel NLTeamName;

		[SerializeField]
		private Animator _animationController;

		public Animator AnimationController
		{
			get { return _animationController; }
		}
		
		/// <summary>
		/// Starting with an empty delegate lets the event be raised without a null check, even when
		/// nobody has subscribed.
		/// </summary>
		public event Action<eAnimationList> OnAnimationFinished = delegate { };

		public void OnAnimationCallback(int animationId)
		{
			// The integer is cast without a range check, so a value outside 0 to 2 reaches
			// subscribers as an unnamed enum value.
			OnAnimationFinished((eAnimationList)animationId);
		}

		private void Awake()
		{

		}
	}
}
