/*
 * Drives the game's menus by pressing named controller buttons and then checking the chain of
 * active contexts and the labels on screen. Each test starts from BootTests.BootToTopMenu, so
 * every button sequence is counted from the top menu's starting focus. Go presses one button at a
 * time and lets the game settle before the next press. A stacked popup shows in the context string
 * as the base context joined to the popup context with " + ". Quitting and opened pages are
 * observed through the Application state.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The menu jobs as the start runs them through typed controller input: rosters, About, quit, options,
    /// controls, leaderboards and online, the upsell screen and the lost-controller popup.
    /// </summary>
    public class MenuTests : HarnessTest
    {
        /// <summary>
        /// Presses each button in the given order and settles after each one, so a later press acts
        /// on the screen the earlier press produced. With no buttons it does nothing.
        /// </summary>
        internal static void Go(params string[] buttons)
        {
            foreach (string button in buttons)
            {
                Program.Press(button);
                Program.Settle();
            }
        }

        [Fact]
        public void RosterEditsAreSavedAsANewRosterInTheLoadList()
        {
            BootTests.BootToTopMenu();
            // From the top menu's starting focus, one Down and Select opens roster management. The
            // favourite-team test reaches this screen the same way after closing options.
            Go("Down", "Select");
            Assert.Equal("eManageGlobalRostersContext", Program.CurrentContexts());
            Assert.Contains("Load or Delete Roster", Program.Labels());
            // Swap the first two players of the lineup, then leave: the game asks to save.
            Go("Select", "Down", "Select", "Back");
            Assert.Equal("eManageGlobalRostersContext + eGenericPopupContext", Program.CurrentContexts());
            Assert.Contains("Save the changes to this roster?", Program.Labels());
            Go("Select");
            Assert.Equal("eManageRosterListSaveContext", Program.CurrentContexts());
            Assert.Contains("Create New Roster", Program.Labels());
            Go("Select");
            Assert.Contains("Save as a new roster? / Roster 1", Program.Labels());
            Go("Select");
            Assert.Equal("eManageGlobalRostersContext", Program.CurrentContexts());
            Go("Back");
            Assert.Equal("eXblaMainMenuContext", Program.CurrentContexts());

            // The new roster is in the load list.
            Go("Down", "Select", "RightBumper");
            Assert.Equal("eManageRosterListLoadDeleteContext", Program.CurrentContexts());
            // The match is on the label's start, so the roster counts even if the label carries
            // more text after its name.
            Assert.Contains(Program.Labels(), l => l.StartsWith("Roster 1"));
            // Delete it again.
            Go("Down", "Action1");
            Assert.Equal("eManageRosterListLoadDeleteContext + eGenericPopupContext", Program.CurrentContexts());
            // The popup focuses No; Yes deletes.
            Go("Left", "Select");
            // With no save file (trial) the delete ends at once, and the list takes the same
            // press's release as a load of the focused roster, which goes back to the editor.
            Assert.Equal("eManageGlobalRostersContext", Program.CurrentContexts());
            // RightBumper from the roster editor opens the load and delete list, the same way as
            // the Down, Select, RightBumper sequence earlier.
            Go("RightBumper");
            Assert.Equal("eManageRosterListLoadDeleteContext", Program.CurrentContexts());
            // The roster saved at the start of the test is gone, so the delete did take effect
            // even though the screen went back to the editor.
            Assert.DoesNotContain(Program.Labels(), l => l.StartsWith("Roster 1"));
            Go("Back");
            Assert.Equal("eManageGlobalRostersContext", Program.CurrentContexts());
        }

        [Fact]
        public void AboutOpensTheVideoPage()
        {
            BootTests.BootToTopMenu();
            Go("Down", "Down");
            // Moving focus two entries down opens nothing by itself; only the Select below does.
            Assert.Empty(Application.OpenedUrls);
            Go("Select");
            Assert.Contains("http://video.example/v63749883", Application.OpenedUrls);
            // The page opens without leaving the top menu.
            Assert.Equal("eXblaMainMenuContext", Program.CurrentContexts());
        }

        [Fact]
        public void BackOnTheTopMenuAsksToQuitAndBackAgainQuits()
        {
            BootTests.BootToTopMenu();
            Go("Back");
            Assert.Equal("eXblaMainMenuContext + eGenericPopupContext", Program.CurrentContexts());
            Assert.Contains("Quit Game", Program.Labels());
            // No keeps the game running; OK quits.
            Go("Right", "Select");
            // Right moved focus to No, so the popup closes and the menu stays.
            Assert.Equal("eXblaMainMenuContext", Program.CurrentContexts());
            Assert.False(Application.isQuitting);
            Go("Back");
            Assert.Contains("Quit Game", Program.Labels());
            // In the reopened popup a plain Select quits, so focus starts on OK again. The Right
            // from the first popup was not kept.
            Go("Select");
            Assert.True(Application.isQuitting);
        }

        [Fact]
        public void LeaderboardsAndOnlineAreNotOfferedWithoutASignedInUser()
        {
            BootTests.BootToTopMenu();
            Go("Action2");
            // With no signed-in user, Action2 on the top menu changes nothing.
            Assert.Equal("eXblaMainMenuContext", Program.CurrentContexts());
            Go("Select");
            Assert.Equal("eMainMenuContext", Program.CurrentContexts());
            Assert.DoesNotContain("Online", Program.Labels());
            Go("Action2");
            // Action2 on the mode menu also changes nothing.
            Assert.Equal("eMainMenuContext", Program.CurrentContexts());
            Go("Back");
            Assert.Equal("eXblaMainMenuContext", Program.CurrentContexts());
        }

        [Fact]
        public void TheOptionsPopupSteps()
        {
            BootTests.BootToTopMenu();
            Go("Action1");
            // Action1 opens the options popup on top of the top menu.
            Assert.Equal("eXblaMainMenuContext + eGeneralOptionsPopupContext", Program.CurrentContexts());
            Assert.Contains("CPU Difficulty", Program.Labels());
            Assert.Contains("Medium", Program.Labels());
            // Favourite team, fielding control, control scheme, the controls button, fly ball indicator, difficulty.
            Go("Down", "Down", "Down", "Down", "Down", "Right");
            // Checking both labels shows that Medium was replaced by Hard, not merely joined by
            // it.
            Assert.DoesNotContain("Medium", Program.Labels());
            Assert.Contains("Hard", Program.Labels());
        }

        [Fact]
        public void TheOptionsFavoriteTeamStepsAtOnceAndAfterBackTheTopMenuAnswers()
        {
            BootTests.BootToTopMenu();
            Go("Action1");
            Assert.Contains("Rainiers", Program.Labels());
            Go("Right");
            // A single Right already replaces the starting team label.
            Assert.DoesNotContain("Rainiers", Program.Labels());
            Go("Back");
            Assert.Equal("eXblaMainMenuContext", Program.CurrentContexts());
            Go("Down", "Select");
            Assert.Equal("eManageGlobalRostersContext", Program.CurrentContexts());
        }

        [Fact]
        public void AfterOptionsBothMenusAnswerAndOpenOptionsAgain()
        {
            BootTests.BootToTopMenu();
            // Opening options, closing them and opening them again shows that Back leaves Action1
            // working on the top menu.
            Go("Action1", "Back", "Action1");
            Assert.Equal("eXblaMainMenuContext + eGeneralOptionsPopupContext", Program.CurrentContexts());
            // The mode menu's Options, closed: Down reaches Postseason, whose Select asks the roster size.
            Go("Back", "Select", "Action1", "Back", "Down", "Select");
            Assert.Contains("Choose the roster size", Program.Labels());
            // Back cancels the roster size popup. Action1 then opens options over the mode menu,
            // which is why the base context is now eMainMenuContext.
            Go("Back", "Action1");
            Assert.Equal("eMainMenuContext + eGeneralOptionsPopupContext", Program.CurrentContexts());
        }

        [Fact]
        public void TheModeMenuAnswersAfterThePostseasonsRosterSizePopupAndTeamSelection()
        {
            BootTests.BootToTopMenu();
            // The roster size popup cancelled, the menu moves and selects again.
            Go("Select", "Down", "Select", "Back", "Up", "Down", "Select");
            Assert.Contains("Choose the roster size", Program.Labels());
            // Full, Original Rosters: team selection, whose Back goes to the mode menu on Postseason.
            Go("Select", "Select");
            Assert.Equal("eStandAlonePostSeasonModeContext", Program.CurrentContexts());
            // Focus comes back on Postseason. Up then Down lands on it again, and Select raises
            // the roster size prompt as a generic popup.
            Go("Back", "Up", "Down", "Select");
            Assert.Equal("eMainMenuContext + eGenericPopupContext", Program.CurrentContexts());
        }

        [Fact]
        public void TheOptionsRosterCheckAnswersNoAndYes()
        {
            BootTests.BootToTopMenu();
            Go("Action1", "Up", "Select");
            Assert.Contains("Check online for updated rosters.", Program.Labels());
            // Right then Select answers No, which closes the prompt but keeps the options popup
            // open beneath it.
            Go("Right", "Select");
            Assert.DoesNotContain("Check online for updated rosters.", Program.Labels());
            Assert.Equal("eXblaMainMenuContext + eGeneralOptionsPopupContext", Program.CurrentContexts());
            // Yes runs the check; no roster server listens here.
            Go("Up", "Select", "Select");
            Assert.Contains("Roster Update Failed", Program.Labels());
        }

        [Fact]
        public void TheOptionsControlsButtonOpensTheControlsScreen()
        {
            BootTests.BootToTopMenu();
            // Three Downs from the first entry reach the controls button. It is fourth in the
            // order listed in the difficulty test: favourite team, fielding control, control
            // scheme, controls.
            Go("Action1", "Down", "Down", "Down", "Select");
            // One settle is not enough for this screen change, so 60 frames run first. The same is
            // done after Back.
            Engine.RunFrames(60);
            Program.Settle();
            Assert.Equal("eControlsContext", Program.CurrentContexts());
            Go("Back");
            Engine.RunFrames(60);
            Program.Settle();
            Assert.Equal("eXblaMainMenuContext", Program.CurrentContexts());
        }

        [Fact]
        public void TheUpsellScreenQuitsAfterTwentySeconds()
        {
            BootTests.BootToTopMenu();
            // The top menu lists no Exit in this build; the screen is entered as Exit in trial would.
            ManagerSingleton<BootManager>.Instance.GameContextSystem.GetContextMgr<GameFlowContextMgr>()
                .RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eUpsellScreenContext, 0, GameFramework.Device.UnityInputDevice1, true);
            // Sixty frames let the requested transition finish before the context is read.
            Engine.RunFrames(60);
            // The check is on the string's start, so other contexts stacked after the upsell
            // screen still pass.
            Assert.StartsWith("eUpsellScreenContext", Program.CurrentContexts());
            Assert.False(Application.isQuitting);
            // The frame count comes from the frame time, so about 21 seconds of game time pass,
            // one more than the twenty-second limit. At a frame time of 1/60 second this is about
            // 1260 frames.
            Engine.RunFrames((int)(21f / Time.deltaTime));
            Assert.True(Application.isQuitting);
        }

        [Fact]
        public void TheLostControllerPopupEndsOnSelect()
        {
            BootTests.BootToTopMenu();
            // The lost-controller flow belongs to a separate context manager from the game flow,
            // so the request goes to that manager.
            GFContextLib.GFContextMgr trc = ManagerSingleton<BootManager>.Instance.GameContextSystem.GetContextMgr<TrcFlowContextMgr>();
            trc.RequestContextTransition((uint)TrcFlowContextMgr.ContextUid.eTrcContext, 0, GameFramework.Device.UnityInputDevice1, true);
            Program.Settle();
            Assert.True(TrcComponent.IsActive());
            Assert.Contains(UILocalization.kLostControllerTitle, Program.Labels());
            Go("Select");
            // Select dismisses the popup, and the top menu below is left as it was.
            Assert.False(TrcComponent.IsActive());
            Assert.Equal("eXblaMainMenuContext", Program.CurrentContexts());
        }
    }
}
