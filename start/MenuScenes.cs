// The start's part of the menu screens' prefabs: the game's own parts and the animators that the
// roster editor, top menu, options and TRC prefabs would have held (scenes and prefabs are engine
// data, not shipped), added to the blank UI prefabs that Scene.Prefabs makes.
using Game;
using UnityEngine;

public static class MenuScenes
{
    /// <summary>Adds the game's parts to the menu prefabs. For the Bootstrap scene's builder, after Scene.Prefabs.</summary>
    public static void Prefabs()
    {
        ManageRosters(Scene.Variables<ManageRostersVariables>("UIManageRostersPrefab"));
        // The top menu's 2D layer animator (XblaMainMenuVariables.eAnimationControllerType).
        XblaMainMenuVariables topMenu = Scene.Variables<XblaMainMenuVariables>("UIXblaMainMenuPrefab");
        Scene.Animator(topMenu, "_animationController", "XblaMainMenu");
        OptionsVariables options = Scene.Variables<OptionsVariables>("UIOptionsPrefab");
        Scene.Animator(options, "AnimationController", "Options");
        // The options' confirm dialog holds its title, text and buttons, which show and hide with it.
        foreach (Component part in new Component[] { options.ConfirmTitle, options.ConfirmDescription, options.ConfirmYesButton.transform, options.ConfirmNoButton.transform })
        {
            part.transform.parent = options.OptionsConfirmDialog.transform;
        }
        // The choose pitcher screen: its info cards, its pitchers' rows and its two sides.
        ChoosePitcherVariables choosePitcher = Scene.Variables<ChoosePitcherVariables>("UIChoosePitcherPrefab");
        InfoCards((GameObject)Scene.Field(choosePitcher, "_infoCardsPrefabTemplate"));
        Scene.Animator(choosePitcher, "_animationController", "ChoosePitcher");
        Scene.Part<ManageRostersRenderer>((GameObject)Scene.Field(choosePitcher, "_rendererPrefab"));
        foreach (string field in new[] { "_leftVariables", "_rightVariables" })
        {
            // Each side is a part of the screen in its own right, with all of its own parts.
            ChoosePitcherSideVariables side = Scene.Child<ChoosePitcherSideVariables>(choosePitcher.gameObject, field);
            Scene.Set(side, "_playerPanel", SidePanel(Scene.Child<PlayerInfoPanelSidePanelVariables>(side.gameObject, "PlayerPanel")));
            Scene.Set(choosePitcher, field, side);
        }
        Scene.Set(choosePitcher.RightVariables, "_side", eListSide.Right);
        // The modify lineup screen likewise (its intro and outro are choose pitcher's).
        ModifyLineupVariables modifyLineup = Scene.Variables<ModifyLineupVariables>("UIModifyLineupPrefab");
        InfoCards((GameObject)Scene.Field(modifyLineup, "_infoCardsPrefabTemplate"));
        Scene.Animator(modifyLineup, "_animationController", "ChoosePitcher");
        Scene.Part<ManageRostersRenderer>((GameObject)Scene.Field(modifyLineup, "_rendererPrefab"));
        foreach (string field in new[] { "_leftVariables", "_rightVariables" })
        {
            // In place of the blank side, which no Start would set up for its OnDestroy.
            Object.DestroyImmediate(((Component)Scene.Field(modifyLineup, field)).gameObject);
            ModifyLineupSideVariables side = Scene.Child<ModifyLineupSideVariables>(modifyLineup.gameObject, field);
            Scene.Set(side, "_playerPanel", SidePanel(Scene.Child<PlayerInfoPanelSidePanelVariables>(side.gameObject, "PlayerPanel")));
            Scene.Set(modifyLineup, field, side);
        }
        Scene.Set(modifyLineup.RightVariables, "_side", eListSide.Right);
        // Team selection's panel animator (the screen picks its controller itself).
        TeamSelectionVariables teamSelection = Scene.Variables<TeamSelectionVariables>("UITeamSelectionPrefab");
        Scene.Animator(teamSelection, "_animationControllers", "UITSSinglePanelController");
        TeamSelectGlyphs(teamSelection.LeftGlyphContext, "LeftTeam", eTeamSelectSide.Left);
        TeamSelectGlyphs(teamSelection.RightGlyphContext, "RightTeam", eTeamSelectSide.Right);
        teamSelection.SideSwipeMonitors[(int)eTeamSelectSide.Left].name = "LeftTeamSwipe";
        teamSelection.SideSwipeMonitors[(int)eTeamSelectSide.Right].name = "RightTeamSwipe";
        // The lost-controller screen is a generic popup (GenericPopupView) on the TRC layer.
        Scene.Part<GenericPopupVariables>(Scene.Variables<TrcVariables>("UITrcPrefab").gameObject);
    }

    /// <summary>
    /// A side's controls on team selection, for its side and named for taps: the team arrows, Random Team (its label on the
    /// button) and the home/away toggle, whose clicks call the side's handlers.
    /// </summary>
    static void TeamSelectGlyphs(TeamSelectGlyphContext glyph, string name, eTeamSelectSide side)
    {
        glyph.name = name;
        Scene.Set(glyph, "_side", side);
        UIButton randomize = (UIButton)Scene.Field(glyph, "_randomizeBtn");
        ((UILabel)Scene.Field(glyph, "_randomizeBtnLabel")).transform.parent = randomize.transform;
        EventDelegate.Add(randomize.onClick, glyph.OnRandomizeTeam);
        UISprite up = (UISprite)Scene.Field(glyph, "_upArrow");
        up.name = "UpArrow";
        EventDelegate.Add(up.GetComponent<UIButton>().onClick, glyph.OnScrollUpClicked);
        UISprite down = (UISprite)Scene.Field(glyph, "_downArrow");
        down.name = "DownArrow";
        EventDelegate.Add(down.GetComponent<UIButton>().onClick, glyph.OnScrollDownClicked);
        EventDelegate.Add(((UIButton)Scene.Field(glyph, "_sideToggleButton")).onClick, glyph.OnHomeAwayToggled);
    }

    /// <summary>A player's side panel with its two blocks of vital stats.</summary>
    static PlayerInfoPanelSidePanelVariables SidePanel(PlayerInfoPanelSidePanelVariables panel)
    {
        Scene.Part<PlayerInfoPanelJustifiedVitalStatsVariables>((GameObject)Scene.Field(panel, "_leftJustifiedVitalStats"));
        Scene.Part<PlayerInfoPanelJustifiedVitalStatsVariables>((GameObject)Scene.Field(panel, "_rightJustifiedVitalStats"));
        return panel;
    }

    /// <summary>A legacy animation clip that calls the function with the int at its end.</summary>
    static AnimationClip Clip(float length, string function, int parameter)
    {
        AnimationClip clip = new AnimationClip { length = length };
        clip.AddEvent(new AnimationEvent { time = length, functionName = function, intParameter = parameter });
        return clip;
    }


    /// <summary>The roster editor: the player info cards on both sides, their coloured backings and the team badge.</summary>
    static void ManageRosters(ManageRostersVariables variables)
    {
        Scene.Animator(variables, "_manageRostersAnimator", "ManageRosters");
        // A row's swoosh when two players swap, reporting its end (ManageRostersRenderer.eAnimationList.Swoosh).
        Scene.Part<Animation>(variables.RendererPrefab).clip = Clip(0.25f, "OnAnimationCallback", (int)ManageRostersRenderer.eAnimationList.Swoosh);
        SidePanel(Scene.Part<PlayerInfoPanelSidePanelVariables>(variables.LeftPanel));
        SidePanel(Scene.Part<PlayerInfoPanelSidePanelVariables>(variables.RightPanel));
        Scene.Part<PlayerInfoPanelColoredLayerVariables>(variables.LeftColorLayer);
        Scene.Part<PlayerInfoPanelColoredLayerVariables>(variables.RightColorLayer);
        InfoCards((GameObject)Scene.Field(variables, "_infoCardsPrefabTemplate"));
        Scene.Part<PlayerInfoPanelBadgeVariables>(variables.transform.FindChild("ManageRostersFrontPanel").FindChild("BadgeTeamLogo").gameObject);
    }

    /// <summary>The info cards shown over a screen's lists, each sliding out with its own animator.</summary>
    static void InfoCards(GameObject template)
    {
        InfoCardsOverlay overlay = Scene.Part<InfoCardsOverlay>(template);
        ((GameObject)Scene.Field(overlay, "_infoCardScrim")).SetActive(false);
        foreach (string side in new[] { "_leftInfoCard", "_rightInfoCard" })
        {
            PlayerInfoCard card = (PlayerInfoCard)Scene.Field(overlay, side);
            Scene.Animator(card, "_animator", "PlayerInfoCard");
            Scene.Set(card, "_coloredPanel", Scene.Child<PlayerInfoPanelColoredLayerVariables>(card.gameObject, "ColoredPanel"));
            Scene.Set(card, "_leftInfoPanel", SidePanel(Scene.Child<PlayerInfoPanelSidePanelVariables>(card.gameObject, "LeftInfoPanel")));
            Scene.Set(card, "_rightInfoPanel", SidePanel(Scene.Child<PlayerInfoPanelSidePanelVariables>(card.gameObject, "RightInfoPanel")));
            // Hidden until a card is asked for.
            card.gameObject.SetActive(false);
            RbiStatBar[] bars = (RbiStatBar[])Scene.Field(card, "_attributeBars");
            for (int i = 0; i < bars.Length; i++)
            {
                bars[i] = Scene.Child<RbiStatBar>(card.gameObject, "AttributeBar" + i);
            }
        }
    }
}
