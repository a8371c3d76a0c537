/*
 * Runs the game rules popup as a context component. On Enter it picks the user's device,
 * subscribes to the view's events and fills five steppers from the current game setup and user
 * options. Pressing back unsubscribes, writes each stepper index back into GlobalData, the game
 * setup and the user's fielding control scheme, sends the rules to the other player when this side
 * created a friendly lobby, and asks the context to end. Leave unsubscribes again and refreshes
 * the team selection labels if that screen exists. Stepper values are indexes into the button
 * lists built in InitScreen, and ApplyOptions decodes them the same way.
 */
using GameFramework;
using GFAsyncLib;
using GFContextLib;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The game rules popup opened from team selection: roster size, game length, mercy rule, time
    /// of day and control scheme. The steppers start on the current setup and their values are
    /// written back to the game setup when the popup is closed.
    /// </summary>
    public class GameOptionsComponent : GFContextComponent
    {
        /// <summary>
        /// The steppers of the game options screen.
        /// </summary>
        public enum eGameOptionsStepper
        {
            RosterSize,
            GameLength,
            MercyRule,
            TimeOfDay,
            ControlScheme
        }

        /// <summary>
        /// Game length choices run from 1 to 9 innings, which gives 9 buttons. Stepper index i
        /// means kMinInningCount + i innings, so 7 innings is index 6.
        /// </summary>
        private const int kMinInningCount = 1;
        private const int kMaxInningCount = 9;

        /// <summary>
        /// The user whose control scheme is shown and changed; it is found in Enter and used by
        /// InitScreen and ApplyOptions.
        /// </summary>
        private Device _device;

        public GameOptionsComponent()
            : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenEntered)
        {
        }

        private static GlobalData GlobalData
        {
            get { return ManagerSingleton<GlobalData>.Instance; }
        }

        protected override GFAsyncTask Enter(uint aActionTask)
        {
            // A Device passed as the context's user data picks that user; any other user data,
            // null included, falls back to the session's main user.
            _device = Context.UserData is Device ? (Device)Context.UserData : GlobalData.Session.MainUser.Device;
            UIScreenFactory.GameOptionsViewInstance.OnUIScreenViewEvent += OnUICallback;
            InitScreen();
            return base.Enter(aActionTask);
        }

        protected override GFAsyncTask Leave(uint aActionTask)
        {
            // Back has usually removed this handler already; removing a handler that is not
            // attached leaves the event unchanged.
            UIScreenFactory.GameOptionsViewInstance.OnUIScreenViewEvent -= OnUICallback;
            if (UIScreenFactory.TeamSelectionViewInstance != null)
            {
                // Team selection shows the game setup, so its labels are refreshed after the popup
                // may have changed it. The null check covers the popup being open without that
                // screen.
                UIScreenFactory.TeamSelectionViewInstance.UpdateGameSetupLabels();
            }
            return base.Leave(aActionTask);
        }

        private void InitScreen()
        {
            GameOptionsView view = UIScreenFactory.GameOptionsViewInstance;
            GameSetup gameSetup = GlobalData.GameSetup;

            view.SetStepperData(eGameOptionsStepper.RosterSize, UILocalization.kRoster, new CommonButtonData[]
            {
                new CommonButtonData { Uid = GlobalData.kClassicRosterSize, Label = string.Format("{0} {1}", UILocalization.kClassicLabel, GlobalData.kClassicRosterSize) },
                new CommonButtonData { Uid = GlobalData.kFullRosterSize, Label = string.Format("{0} {1}", UILocalization.kFullLabel, GlobalData.kFullRosterSize) }
            });
            // Index 1 is the full roster button and index 0 the classic one; any roster size other
            // than the full size shows as classic.
            view.SetStepperValue(eGameOptionsStepper.RosterSize, GlobalData.RosterSize == GlobalData.kFullRosterSize ? 1 : 0);

            CommonButtonData[] innings = new CommonButtonData[kMaxInningCount - kMinInningCount + 1];
            for (int i = 0; i < innings.Length; ++i)
            {
                int inningCount = kMinInningCount + i;
                innings[i] = new CommonButtonData
                {
                    Uid = inningCount,
                    Label = string.Format("{0} {1}", inningCount, inningCount == 1 ? UILocalization.kInning : UILocalization.kInnings)
                };
            }
            view.SetStepperData(eGameOptionsStepper.GameLength, UILocalization.kInnings, innings);
            // Turns the inning count into an index: 9 innings gives index 8. A setup outside 1 to
            // 9 would give an index that has no button.
            view.SetStepperValue(eGameOptionsStepper.GameLength, gameSetup.NbInnings - kMinInningCount);

            // The mercy rule and time of day steppers: 0 off / day, 1 on / night.
            view.SetStepperData(eGameOptionsStepper.MercyRule, UILocalization.kGameOptionsMercyRule, new CommonButtonData[]
            {
                new CommonButtonData { Uid = 0, Label = UILocalization.kGameOptionsMercyRuleOff },
                new CommonButtonData { Uid = 1, Label = UILocalization.kGameOptionsMercyRuleOn }
            });
            view.SetStepperData(eGameOptionsStepper.TimeOfDay, UILocalization.kGameOptionsTimeOfDay, new CommonButtonData[]
            {
                new CommonButtonData { Uid = 0, Label = UILocalization.kGameOptionsDay },
                new CommonButtonData { Uid = 1, Label = UILocalization.kGameOptionsNight }
            });
            view.SetStepperValue(eGameOptionsStepper.MercyRule, gameSetup.GetMercyRule() ? 1 : 0);
            // Time of day is the reverse of its flag: a day setup (true) shows index 0 and night
            // shows index 1, matching the order of the Day and Night buttons above.
            view.SetStepperValue(eGameOptionsStepper.TimeOfDay, gameSetup.GetDayTime() ? 0 : 1);

            view.SetStepperData(eGameOptionsStepper.ControlScheme, UILocalization.kControlSchemeOption, new CommonButtonData[]
            {
                new CommonButtonData { Uid = (int)eFielderControlScheme.Classic, Label = UILocalization.kFieldingControlSchemeClassic },
                new CommonButtonData { Uid = (int)eFielderControlScheme.Modern, Label = UILocalization.kFieldingControlSchemeModern }
            });
            // The index is the enum's integer value, which lines up with the buttons only if
            // Classic and Modern have the values 0 and 1.
            view.SetStepperValue(eGameOptionsStepper.ControlScheme, (int)GlobalData.Session.FindUser(_device).Options.FieldingControlScheme);

            // In the trial only the game length of the demo can be played.
            view.SetStepperActive(eGameOptionsStepper.GameLength, !Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode);
        }

        /// <summary>
        /// Writes the values chosen on the steppers into the game setup.
        /// </summary>
        private void ApplyOptions()
        {
            GameOptionsView view = UIScreenFactory.GameOptionsViewInstance;
            GameSetup gameSetup = GlobalData.GameSetup;

            // Roster size is decoded from the index, not from the button Uid: 1 means full, and
            // anything else means classic.
            GlobalData.RosterSize = view.GetStepperValue(eGameOptionsStepper.RosterSize) == 1 ? GlobalData.kFullRosterSize : GlobalData.kClassicRosterSize;
            if (!Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode)
            {
                // In trial mode the stepper is inactive and the game length is left as it was;
                // otherwise index 4, for example, stores 5 innings.
                gameSetup.NbInnings = kMinInningCount + view.GetStepperValue(eGameOptionsStepper.GameLength);
            }
            gameSetup.SetMercyRule(view.GetStepperValue(eGameOptionsStepper.MercyRule) == 1);
            // Index 0 is day, so SetDayTime gets true for day and false for night. This is the
            // reverse of the mercy rule's mapping.
            gameSetup.SetDayTime(view.GetStepperValue(eGameOptionsStepper.TimeOfDay) == 0);
            // The index is cast back to the scheme enum, the inverse of the cast in InitScreen.
            GlobalData.Session.FindUser(_device).Options.FieldingControlScheme = (eFielderControlScheme)view.GetStepperValue(eGameOptionsStepper.ControlScheme);

            // The lobby creator of a friendly game shares the rules with the other player.
            if (gameSetup.IsFriendlyLobbyCreator && MultiplayerManager.IsConnected)
            {
                // The call sends roster size, innings, mercy rule and day time, in that order; the
                // control scheme belongs to each user and is not among them.
                ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_TeamSelection_UpdateGameOptions", RPCMode.Others,
                    GlobalData.RosterSize, gameSetup.NbInnings, gameSetup.GetMercyRule(), gameSetup.GetDayTime());
            }
        }

        private void OnUICallback(UIEventID eventId, object obj)
        {
            switch (eventId)
            {
                case UIEventID.eNavBack:
                    // Unsubscribes before applying, so a further back event that arrives before
                    // Leave does not apply the options again.
                    UIScreenFactory.GameOptionsViewInstance.OnUIScreenViewEvent -= OnUICallback;
                    ApplyOptions();
                    // The options are written before the context is asked to end.
                    ContextMgr.RequestContextEnd();
                    break;
            }
        }
    }
}
