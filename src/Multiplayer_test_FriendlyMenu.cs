/*
 * Two-item menu for friendly matches. The stick picks Host or Join, Select acts on the choice, and
 * Back returns to the main menu. Choosing Host asks MultiplayerManager to host and then moves to
 * the waiting screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class Multiplayer_test_FriendlyMenu : Multiplayer_test_BaseMenu
{
    private enum FriendlyMenuItem
    {
        Host,
        Join
    }
    private static readonly string _hostFriendlyMatch = "Host a friendly match";
    private static readonly string _joinFriendlyMatch = "Join a friendly match";

    /// <summary>
    /// Defaults to Host, the enum's first member.
    /// </summary>
    private FriendlyMenuItem _friendlyMenuItem;
    /// <summary>
    /// Maps each selection to the control name given to its button, so OnGui can focus the chosen
    /// button.
    /// </summary>
    private static readonly Dictionary<FriendlyMenuItem, string> _rankedMenuFocuses = new Dictionary<FriendlyMenuItem,string>()
        {
            {FriendlyMenuItem.Host, _hostFriendlyMatch},
            {FriendlyMenuItem.Join, _joinFriendlyMatch}
        };

    void OnHostFriendlyMatch()
    {
        Debug.Log(_hostFriendlyMatch);
        ManagerSingleton<MultiplayerManager>.Instance.HostFriendlyMatch();
        OnTransitionTo(typeof(Multiplayer_test_HostFriendlyMenu));
    }

    void OnJoinFriendlyMatch()
    {
        Debug.Log(_joinFriendlyMatch);
    }

    /// <summary>
    /// Button clicks are not acted on. The buttons are drawn so that FocusControl can highlight the
    /// current choice by the name set just before each one.
    /// </summary>
    public override void OnGui(Texture selectTex, Texture backTex)
    {
        GUI.SetNextControlName(_hostFriendlyMatch);
        GUI.Button(new Rect(W, H - 20, 140, 30), _hostFriendlyMatch);
        GUI.SetNextControlName(_joinFriendlyMatch);
        GUI.Button(new Rect(W, H + 20, 140, 30), _joinFriendlyMatch);
        GUI.FocusControl(_rankedMenuFocuses[_friendlyMenuItem]);

        GuiShowButtons(W, H + 60, selectTex, backTex);
    }

    /// <summary>
    /// Up always selects Host and down always selects Join; the selection does not wrap around.
    /// </summary>
    public override void OnAxisUp()
    {
        _friendlyMenuItem = FriendlyMenuItem.Host;
    }

    public override void OnAxisDown()
    {
        _friendlyMenuItem = FriendlyMenuItem.Join;
    }

    public override void OnSelectBtn()
    {
        if (_friendlyMenuItem == FriendlyMenuItem.Host)
        {
            OnHostFriendlyMatch();
        }
        if (_friendlyMenuItem == FriendlyMenuItem.Join)
        {
            OnJoinFriendlyMatch();
        }
    }

    public override void OnBackBtn()
    {
        OnTransitionTo(typeof(Multiplayer_test_MainMenu));
    }
}
