/*
 * Runs a controller-driven multiplayer test screen. Update polls the buttons and the vertical
 * stick and forwards them to the active menu object, which swaps itself out by raising
 * OnTransitionTo with the next menu's type. OnGUI also reads send and receive totals from a native
 * bandwidth tester once a second and shows the per-second change in kbps.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class Multiplayer_test : MonoBehaviour {

	private enum Menu
	{
		Main,
		Ranked,
		Friendly,
		HostRanked
	}

	private const float _axisDeltaTime = 0.25f;
	/// <summary>
	/// Input names are built from these prefixes, e.g. "X360_UI_Select_C2" for controller 2; the
	/// empty prefix gives the unprefixed name.
	/// </summary>
	private static readonly string[] Platforms = { "", "X360_", "PS3_" };

	private IntPtr _bt;
	private Menu _menu;
	private Multiplayer_test_BaseMenu _activeMenu;
	/// <summary>
	/// Time at or after which the next bandwidth sample is taken, one second after the last sample.
	/// </summary>
	private float _lastTime;
	private int _totalReceived;
	private int _totalSent;
	private int _deltaReceived;
	private int _deltaSent;

	public Texture _selectTex;
	public Texture _backTex;

	/// <summary>
	/// Time of the last accepted stick movement; at most one movement is accepted per 0.25 seconds.
	/// </summary>
	private float _axisLastTime;

	[DllImport ("X360")]
	private static extern IntPtr CreateBandwithTester();

	[DllImport ("X360")]
	private static extern void BandwithTester_Destroy(IntPtr native);

	[DllImport("X360")]
	private static extern int BandwithTester_GetTotalReceived(IntPtr native);

	[DllImport("X360")]
	private static extern int BandwithTester_GetTotalSent(IntPtr native);


	// Use this for initialization
	void Start () 
	{
		_bt = CreateBandwithTester();
		_activeMenu = new Multiplayer_test_MainMenu();
		_activeMenu.OnTransitionTo += OnTransitionTo;
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateInputs();
	}

	/// <summary>
	/// The old menu is unsubscribed before it is replaced, so it can no longer trigger transitions.
	/// A type that is not listed leaves the current menu in place and subscribes it again.
	/// </summary>
	private void OnTransitionTo(Type t)
	{
		_activeMenu.OnTransitionTo -= OnTransitionTo;
		if (typeof(Multiplayer_test_MainMenu) == t)
		{
			_activeMenu = new Multiplayer_test_MainMenu();
		}
		else if (typeof(Multiplayer_test_RankedMenu) == t)
		{
			_activeMenu = new Multiplayer_test_RankedMenu();
		}
		else if (typeof(Multiplayer_test_HostRankedMenu) == t)
		{
			_activeMenu = new Multiplayer_test_HostRankedMenu();
		}
		else if (typeof(Multiplayer_test_FriendlyMenu) == t)
		{
			_activeMenu = new Multiplayer_test_FriendlyMenu();
		}
		else if (typeof(Multiplayer_test_HostFriendlyMenu) == t)
		{
			_activeMenu = new Multiplayer_test_HostFriendlyMenu();
		}
		_activeMenu.OnTransitionTo += OnTransitionTo;
	}

	void OnGUI()
	{
		GUI.Label(new Rect(0, 0, Screen.width, Screen.height), string.Format("Time: {0}", Time.time));
		// Deltas are treated as bytes per second, so a delta of 2500 shows 20 kbps.
		GUI.Label(new Rect(0, 40, Screen.width, Screen.height), string.Format("Received kbps: {0}", (_deltaReceived * 8f) / 1000f));
		GUI.Label(new Rect(0, 80, Screen.width, Screen.height), string.Format("Sent kbps: {0}", (_deltaSent * 8f) / 1000f));
		if (Time.time > _lastTime)
		{
			int totalReceived = BandwithTester_GetTotalReceived(_bt);
			int totalSent = BandwithTester_GetTotalSent(_bt);
			_deltaReceived = totalReceived - _totalReceived;
			_deltaSent = totalSent - _totalSent;
			_totalReceived = totalReceived;
			_totalSent = totalSent;
			_lastTime = Time.time + 1f;
		}

		_activeMenu.OnGui(_selectTex, _backTex);
	}

	private bool IsButtonPressed(string button)
	{
		foreach (string platform in Platforms)
		{
			// Checks controllers 0 to 3 under each prefix, 12 input names in all; any one of them
			// pressed counts.
			for (int i = 0; i < 4; i++)
			{
				if (Input.GetButtonDown(string.Format("{0}UI_{1}_C{2}", platform, button, i)))
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A positive value fires when the stick exceeds it, and a negative one fires when the stick
	/// falls below it. After a hit, every axis check returns false for 0.25 seconds, so holding the
	/// stick steps the menu roughly four times a second.
	/// </summary>
	private bool IsAxis(string axis, float value)
	{
		if (Time.time <= _axisLastTime + _axisDeltaTime)
			return false;

		foreach (string platform in Platforms)
		{
			for (int i = 0; i < 4; i++)
			{
				if (0f < value)
				{
					if (value < Input.GetAxis(string.Format("{0}{1}_C{2}", platform, axis, i)))
					{
						_axisLastTime = Time.time;
						return true;
					}
				}
				else
				{
					if (value > Input.GetAxis(string.Format("{0}{1}_C{2}", platform, axis, i)))
					{
						_axisLastTime = Time.time;
						return true;
					}
				}
			}
		}
		return false;
	}

	private void UpdateInputs()
	{
		if (IsButtonPressed("Select"))
		{
			_activeMenu.OnSelectBtn();
		}
		if (IsButtonPressed("Back"))
		{
			_activeMenu.OnBackBtn();
		}
		if (IsAxis("AnalogVertical", -0.5f))
		{
			_activeMenu.OnAxisDown();
		}
		if (IsAxis("AnalogVertical", 0.5f))
		{
			_activeMenu.OnAxisUp();
		}
	}
}
