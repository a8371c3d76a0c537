/*
 * Holds the season hub screen's widgets, which are assigned in the inspector, and exposes them to
 * the hub view through properties. Awake creates the division standings rows from a prefab and
 * caches their DivisionPanelRow components in DivisionPanelRows, so the rows exist before anything
 * fills them. UpdateChildren switches between the next-game widgets and the end-of-season logo
 * group according to the screen state. Animation events return through OnAnimationCallback and are
 * raised as eAnimationList values on OnAnimationFinished.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Game
{
	public class SeasonHubVariables : MonoBehaviour
	{
		/// <summary>
		/// Animation events send these values as integers: Idle is 0, Intro 1, Outro 2, Intro2 3
		/// and Outro2 4.
		/// </summary>
		public enum eAnimationList
		{
			Idle = 0,

			Intro,
			Outro,

			Intro2,
			Outro2,
		}

		/// <summary>
		/// Filled only by Awake, in creation order, so index 0 is the topmost row.
		/// </summary>
		private List<DivisionPanelRow> _divisionPanelRows = new List<DivisionPanelRow>();

		[SerializeField]
		private GameObject _menuContainer;

		[SerializeField]
		private GameObject _navItemRenderer;

		/// <summary>
		/// The twelve-slot default applies only until serialized inspector data replaces the array.
		/// </summary>
		[SerializeField]
		private UILabel[] _labelsToLocalize = new UILabel[12];
		
		[SerializeField]
		private GameObject _divisionPanelRowRoot;

		[SerializeField]
		private GameObject _divisionPanelRootNode;

		[SerializeField]
		private GameObject _divisionPanelRow;

		[SerializeField]
		private float _divisionPanelRowOffset;

		/// <summary>
		/// The count is a float, and the loop compares an int index against it. A fractional value
		/// rounds up in effect: a count of 7.5 builds 8 rows, for indices 0 to 7.
		/// </summary>
		[SerializeField]
		private float _divisionPanelRowCount;

		[SerializeField]
		private UITexture _stadiumPreviewPhoto;

		[SerializeField]
		private UITexture _leftSideTeamLogo;

		[SerializeField]
		private UITexture _rightSideTeamLogo;

		[SerializeField]
		private UITexture _leftBGTex;

		[SerializeField]
		private UITexture _rightBGTex;

		[SerializeField]
		private GameObject _leftBarContainer;

		[SerializeField]
		private GameObject _rightBarContainer;

		[SerializeField]
		private GameObject[] _nextGameObjects;

		[SerializeField]
		private GameObject _teamLogoGroup;

		[SerializeField]
		private UILabel _teamCity;

		[SerializeField]
		private UILabel _teamName;

		[SerializeField]
		private GameObject _worldSeriesTrophy;

		[SerializeField]
		private UITexture _worldSeriesWinnerTeamLogo;

		[SerializeField]
		private UITexture _seasonFinishedTeamLogo;

		[SerializeField]
		private Observer[] _childrenToUpdate;

		[SerializeField]
		private Animator _animationController;

		public GameObject MenuContainer
		{
			get { return _menuContainer; }
		}

		public GameObject NavItemRenderer
		{
			get { return _navItemRenderer; }
		}

		public UILabel[] LabelsToLocalize
		{
			get { return _labelsToLocalize; }
		}

		/// <summary>
		/// Write-only: it shows or hides the whole division panel root.
		/// </summary>
		public bool DivisionPanelActive
		{
			set
			{
				_divisionPanelRootNode.SetActive(value);
			}
		}

		public List<DivisionPanelRow> DivisionPanelRows
		{
			get { return _divisionPanelRows; }
		}

		/// <summary>
		/// These texture properties forward to each UITexture's mainTexture, so the getters return
		/// what is currently displayed.
		/// </summary>
		public Texture StadiumPreviewPhoto
		{
			get { return _stadiumPreviewPhoto.mainTexture; }
			set { _stadiumPreviewPhoto.mainTexture = value; }
		}

		public Texture LeftSideTeamLogo
		{
			get { return _leftSideTeamLogo.mainTexture; }
			set { _leftSideTeamLogo.mainTexture = value; }
		}

		public Texture RightSideTeamLogo
		{
			get { return _rightSideTeamLogo.mainTexture; }
			set { _rightSideTeamLogo.mainTexture = value; }
		}

		/// <summary>
		/// Unlike the texture properties, these expose the components themselves, and the setters
		/// replace the stored reference.
		/// </summary>
		public UITexture LeftBGTex
		{
			get { return _leftBGTex; }
			set { _leftBGTex = value; }
		}

		public UITexture RightBGTex
		{
			get { return _rightBGTex; }
			set { _rightBGTex = value; }
		}

		public GameObject LeftBarContainer
		{
			get { return _leftBarContainer; }
			set { _leftBarContainer = value; }
		}

		public GameObject RightBarContainer
		{
			get { return _rightBarContainer; }
			set { _rightBarContainer = value; }
		}

		public UILabel TeamCity
		{
			get { return _teamCity; }
		}

		public UILabel TeamName
		{
			get { return _teamName; }
		}

		public Texture WorldSeriesWinnerTeamLogo
		{
			get { return _worldSeriesWinnerTeamLogo.mainTexture; }
			set { _worldSeriesWinnerTeamLogo.mainTexture = value; }
		}

		public Texture SeasonFinishedLogo
		{
			get { return _seasonFinishedTeamLogo.mainTexture; }
			set { _seasonFinishedTeamLogo.mainTexture = value; }
		}
		
		/// <summary>
		/// A season or a postseason in progress show the next-game widgets and notify
		/// observers; other states show the team logo group.
		/// </summary>
		public void UpdateChildren(SeasonHubView.eScreenState screenState)
		{
			if (screenState == SeasonHubView.eScreenState.InSeason || screenState == SeasonHubView.eScreenState.InPostSeason)
			{
				_teamLogoGroup.SetActive(false);
				foreach (GameObject go in _nextGameObjects)
					go.SetActive(true);

				// Observers are notified after the widgets are switched on, so they update objects
				// that are already active.
				foreach (Observer child in _childrenToUpdate)
					child.Notify();
			}
			else
			{
				foreach (GameObject go in _nextGameObjects)
					go.SetActive(false);
				_teamLogoGroup.SetActive(true);
				// Any state other than the four named ones leaves the trophy and both logos as
				// they were.
				if (screenState == SeasonHubView.eScreenState.SeasonFinished)
				{
					_worldSeriesTrophy.SetActive(false);
					_worldSeriesWinnerTeamLogo.gameObject.SetActive(false);
					_seasonFinishedTeamLogo.gameObject.SetActive(true);
				}
				else if (screenState == SeasonHubView.eScreenState.PostSeasonFinished)
				{
					_worldSeriesTrophy.SetActive(true);
					_worldSeriesWinnerTeamLogo.gameObject.SetActive(true);
					_seasonFinishedTeamLogo.gameObject.SetActive(false);
				}
			}
		}

		private void Awake()
		{
			// Clearing first keeps the row list in step with the rows created below.
			_divisionPanelRows.Clear();

			for (int i = 0; i < _divisionPanelRowCount; i++)
			{
				GameObject navItemInstance = NGUITools.AddChild(_divisionPanelRowRoot, _divisionPanelRow);
				// Each row sits lower than the one before by the offset, e.g. offset 40 puts row 3
				// at -120 in local units.
				navItemInstance.transform.localPosition += new Vector3(0, -_divisionPanelRowOffset * i, 0);
				// The entry is null if the row prefab lacks a DivisionPanelRow component.
				_divisionPanelRows.Add(navItemInstance.GetComponent<DivisionPanelRow>());
			}
		}

		public Animator AnimationController
		{
			get { return _animationController; }
		}

		/// <summary>
		/// The empty delegate lets the event be raised with no subscribers and no null check.
		/// </summary>
		public event Action<eAnimationList> OnAnimationFinished = delegate { };

		public void OnAnimationCallback(int animationId)
		{
			OnAnimationFinished((eAnimationList)animationId);
		}
	}
}
