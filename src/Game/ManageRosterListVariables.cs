/*
 * Holds references for the roster list screen that are assigned in the inspector (title label,
 * list container, renderer prefab, and wait, save and load icons) and exposes them read-only.
 */
using UnityEngine;

namespace Game
{
	public class ManageRosterListVariables : MonoBehaviour
	{
		[SerializeField] private UILabel _screenTitle;
		public UILabel ScreenTitle {
			get { return _screenTitle; }
		}

		[SerializeField] private GameObject _rosterListContainer;
		public GameObject RosterListContainer
		{
			get { return _rosterListContainer; }
		}

		[SerializeField] private GameObject _rendererPrefab;
		public GameObject RendererPrefab
		{
			get { return _rendererPrefab; }
		}

		[SerializeField] private  GameObject _waitIcon;
		public GameObject WaitIcon
		{
			get { return _waitIcon; }
		}

		[SerializeField] private GameObject _saveIcon;
		public GameObject SaveIcon
		{
			get { return _saveIcon; }
		}

		[SerializeField] private GameObject _loadIcon;
		public GameObject LoadIcon
		{
			get { return _loadIcon; }
		}

		[SerializeField] private UILabel _rosterListChromeLabel;

		/// <summary>
		/// The chrome label has no accessor, so its text is only set here, from the localization
		/// table on Start.
		/// </summary>
		private void Start()
		{
			_rosterListChromeLabel.text = UILocalization.kRosterListChromeLabel;
		}
	}
}
