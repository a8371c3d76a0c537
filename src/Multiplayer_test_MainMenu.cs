/*
 * Root test menu that chooses between ranked and friendly play. The stick moves the focus, Select
 * raises OnTransitionTo with the chosen menu's type, and Back does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class Multiplayer_test_MainMenu : Multiplayer_test_BaseMenu
{
    private enum MainMenuItem
    {
        Ranked,
        Friendly
    }
    private static readonly string _rankedMatch = "Ranked match";
    private static readonly string _friendlyMatch = "Friendly match";
    
    /// <summary>
    /// Starts at Ranked, the enum's default member.
    /// </summary>
    private MainMenuItem _mainMenuItem;
    private static readonly Dictionary<MainMenuItem, string> _mainMenuFocuses = new Dictionary<MainMenuItem, string>()
        {
            {MainMenuItem.Ranked, _rankedMatch},
            {MainMenuItem.Friendly, _friendlyMatch}
        };

    public override void OnGui(Texture selectTex, Texture backTex)
    {
        GUI.SetNextControlName(_rankedMatch);
        GUI.Button(new Rect(W, H - 20, 120, 30), _rankedMatch);
        GUI.SetNextControlName(_friendlyMatch);
        GUI.Button(new Rect(W, H + 20, 120, 30), _friendlyMatch);
        // The control names set before each button let FocusControl highlight the current choice;
        // clicks themselves are not acted on.
        GUI.FocusControl(_mainMenuFocuses[_mainMenuItem]);

        // Only the Select prompt is drawn, since Back has no effect here.
        GuiShowSelectBtn(W, H + 60, selectTex);
    }

    public override void OnSelectBtn()
    {
        if (_mainMenuItem == MainMenuItem.Ranked)
        {
            OnTransitionTo(typeof(Multiplayer_test_RankedMenu));
        }
        if (_mainMenuItem == MainMenuItem.Friendly)
        {
            OnTransitionTo(typeof(Multiplayer_test_FriendlyMenu));
        }
    }

    public override void OnAxisUp()
    {
        _mainMenuItem = MainMenuItem.Ranked;
    }

    public override void OnAxisDown()
    {
        _mainMenuItem = MainMenuItem.Friendly;
    }
}
