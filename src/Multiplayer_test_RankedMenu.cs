using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Test menu for ranked matches: host one and wait for an opponent, or search for one.
/// </summary>
public class Multiplayer_test_RankedMenu : Multiplayer_test_BaseMenu
{
    private enum RankedMenuItem
    {
        Host,
        Search
    }
    private static readonly string _hostRankedMatch = "Host a ranked match";
    private static readonly string _searchRankedMatch = "Search a ranked match";

    /// <summary>
    /// Skill rating used by the test matches, and the range accepted when searching.
    /// </summary>
    private const uint kTestSkillRating = 0;
    /// <summary>
    /// The range spans every uint value, so a search admits any rating, including the hosted test
    /// rating of 0.
    /// </summary>
    private const uint kTestMinSkillRating = 0;
    private const uint kTestMaxSkillRating = uint.MaxValue;

    /// <summary>
    /// Starts as Host, the enum's first value, so Host has focus until the axis moves down.
    /// </summary>
    private RankedMenuItem _rankedMenuItem;
    private static readonly Dictionary<RankedMenuItem, string> _rankedMenuFocuses = new Dictionary<RankedMenuItem, string>()
        {
            {RankedMenuItem.Host, _hostRankedMatch},
            {RankedMenuItem.Search, _searchRankedMatch}
        };

    void OnHostRankedMatch()
    {
        Debug.Log(_hostRankedMatch);
        ManagerSingleton<MultiplayerManager>.Instance.HostRankedMatch(kTestSkillRating);
        // Hosting moves on to the waiting menu, while searching stays on this one.
        OnTransitionTo(typeof(Multiplayer_test_HostRankedMenu));
    }

    void OnSearchRankedMatch()
    {
        Debug.Log(_searchRankedMatch);
        ManagerSingleton<MultiplayerManager>.Instance.StartRankedMatch(0, kTestMinSkillRating, kTestMaxSkillRating);
    }

    public override void OnGui(Texture selectTex, Texture backTex)
    {
        GUI.SetNextControlName(_hostRankedMatch);
        GUI.Button(new Rect(W, H - 20, 140, 30), _hostRankedMatch);
        GUI.SetNextControlName(_searchRankedMatch);
        GUI.Button(new Rect(W, H + 20, 140, 30), _searchRankedMatch);
        // Focus is found by control name, so each button's name set above must match its entry in
        // _rankedMenuFocuses.
        GUI.FocusControl(_rankedMenuFocuses[_rankedMenuItem]);

        GuiShowButtons(W, H + 60, selectTex, backTex);
    }

    public override void OnAxisUp()
    {
        _rankedMenuItem = RankedMenuItem.Host;
    }

    public override void OnAxisDown()
    {
        _rankedMenuItem = RankedMenuItem.Search;
    }

    public override void OnSelectBtn()
    {
        if (_rankedMenuItem == RankedMenuItem.Host)
        {
            OnHostRankedMatch();
        }
        if (_rankedMenuItem == RankedMenuItem.Search)
        {
            OnSearchRankedMatch();
        }
    }

    public override void OnBackBtn()
    {
        OnTransitionTo(typeof(Multiplayer_test_MainMenu));
    }
}
