/*
 * Stores the game situation a defensive shift depends on (batter handedness, occupied bases,
 * selected fielder) in a Unity ScriptableObject asset, with a separate serialized shift list for
 * each batter side; it only holds values and chooses no shift itself.
 */
namespace Game
{
	using System.Collections.Generic;
	using UnityEngine;

	public class DefensiveShiftingContext : ScriptableObject
	{
		// defenses depend on:
		//   a. batter left/right (where batter stands)
		//   b. on first/second/third (which bases, if any, that runners occupy)

		// for now, left and right batter playbooks are separate

		private bool _isBatterLeftHanded;
		/// <summary>
		/// The three base flags are independent, so all eight runner combinations, including empty
		/// bases, can be expressed; they start false and, lacking SerializeField, are not saved
		/// with the asset.
		/// </summary>
		private bool _isRunnerAtFirst;
		private bool _isRunnerAtSecond;
		private bool _isRunnerAtThird;

		/// <summary>
		/// Saved with the asset, so its contents are typically set in the Unity inspector.
		/// </summary>
		[SerializeField]
		private List<PlaybookShift> _leftBatterDefensiveShifts;

		[SerializeField]
		private List<PlaybookShift> _rightBatterDefensiveShifts;

		/// <summary>
		/// Defaults to Catcher until a caller assigns another location.
		/// </summary>
		private PlayLocation _selectedFielder = PlayLocation.Catcher;

		public bool IsBatterLeftHanded
		{
			get { return _isBatterLeftHanded; }
			set { _isBatterLeftHanded = value; }
		}

		public bool IsRunnerAtFirst
		{
			get { return _isRunnerAtFirst; }
			set { _isRunnerAtFirst = value; }
		}

		public bool IsRunnerAtSecond
		{
			get { return _isRunnerAtSecond; }
			set { _isRunnerAtSecond = value; }
		}

		public bool IsRunnerAtThird
		{
			get { return _isRunnerAtThird; }
			set { _isRunnerAtThird = value; }
		}

		public PlayLocation SelectedFielder
		{
			get { return _selectedFielder; }
			set { _selectedFielder = value; }
		}

		public List<PlaybookShift> LeftBatterDefensiveShifts
		{
			get { return _leftBatterDefensiveShifts; }
			set { _leftBatterDefensiveShifts = value; }
		}

		public List<PlaybookShift> RightBatterDefensiveShifts
		{
			get { return _rightBatterDefensiveShifts; }
			set { _rightBatterDefensiveShifts = value; }
		}
	}
}
