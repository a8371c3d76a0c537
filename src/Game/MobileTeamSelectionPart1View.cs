/*
 * Runs the first team pick step on a touch screen from the view's own input listeners. Setup takes
 * the team list, the two players' devices and names, and resets both picks to the first entry;
 * bumpers browse the controlled player's pick past locked or disallowed teams, select reports the
 * pick with a flag for unselectable teams, and Action1 reports a side swap. EnableColliders turns
 * the screen's colliders and every input handler on or off together.
 */
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// First step of the touch team selection: each player in turn picks a team from the list
    /// (left and right browse it, select picks it), and the home and away sides can be swapped.
    /// The all-star teams are offered only where the game allows them.
    /// </summary>
    public class MobileTeamSelectionPart1View : UIScreenView
    {
        protected MobileTeamSelectionPart1Variables _menuVariables;

        private List<TeamData> _teams = new List<TeamData>();
        /// <summary>
        /// These three arrays are indexed by PlayingUser cast to int, one slot each for Player1 and
        /// Player2.
        /// </summary>
        private readonly Device[] _devices = new Device[2];
        private readonly string[] _names = new string[2];
        private readonly int[] _teamIndex = new int[2];
        private PlayingUser _controlledUser = PlayingUser.Player1;
        private bool _allStarTeamsEnabled;
        /// <summary>
        /// Checked by every input handler; false makes the screen ignore input.
        /// </summary>
        private bool _collidersEnabled = true;

        public MobileTeamSelectionPart1View(UIScreenID uiScreenId, Object prefab, GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        {
        }

        public override void Show()
        {
            base.Show();
            // Activated on Show and deactivated on Hide, after the listeners are removed.
            UIScreenViewMgr.Instance.FocusController.Activate();
            AddInputBackListener(OnBackInput);
            AddInputSelectListener(OnSelectInput);
            AddInputGenericListener(OnGenericInput);
            OnEntered();
        }

        public override void Hide()
        {
            RemoveInputBackListener();
            RemoveInputSelectListener();
            RemoveInputGenericListener();
            UIScreenViewMgr.Instance.FocusController.Deactivate();
            base.Hide();
            OnLeft();
        }

        public void Setup(string title, GameFlowContextMgr.ContextUid prevContext, List<TeamData> teams, Device player1Device, string player1Name, Device player2Device, string player2Name)
        {
            _menuVariables.title.text = title;
            _teams = teams;
            _devices[(int)PlayingUser.Player1] = player1Device;
            _devices[(int)PlayingUser.Player2] = player2Device;
            _names[(int)PlayingUser.Player1] = player1Name;
            _names[(int)PlayingUser.Player2] = player2Name;
            PrimaryDevice = player1Device;
            // Both picks restart at the first team even if it is locked; BrowseTeams skips only
            // from the next move on, and select still reports such a team as not selectable.
            _teamIndex[0] = 0;
            _teamIndex[1] = 0;
            SetControlledUser(PlayingUser.Player1);
        }

        public void SetAllStarTeamsEnable(bool isEnabled)
        {
            _allStarTeamsEnabled = isEnabled;
        }

        /// <summary>
        /// The player whose pick the screen is making now.
        /// </summary>
        public void SetControlledUser(PlayingUser playingUser)
        {
            _controlledUser = playingUser;
            bool player1 = playingUser == PlayingUser.Player1;
            _menuVariables.cursor_P1.gameObject.SetActive(player1);
            _menuVariables.cursor_CPU.gameObject.SetActive(!player1);
            // Player 1's section stays shown; Player 2's section appears only while Player 2 is
            // picking, and the cursor switches between the two markers.
            _menuVariables.Player1DataSection.SetActive(true);
            _menuVariables.Player2DataSection.SetActive(!player1);
            RefreshTeamLabel(playingUser);
        }

        public void SetTeamSelection(PlayingUser playingUser, eTeam team)
        {
            // A team missing from the list gives -1, which leaves the pick and label unchanged.
            int index = _teams.FindIndex(t => t.Team == team);
            if (index >= 0)
            {
                _teamIndex[(int)playingUser] = index;
                RefreshTeamLabel(playingUser);
            }
        }

        public void SetTeamSide(PlayingUser playingUser, TeamSide side)
        {
            // Any user other than Player1 writes to Player 2's label.
            UILabel label = playingUser == PlayingUser.Player1 ? _menuVariables.Player1Side : _menuVariables.Player2Side;
            label.text = TeamSideExt.ToLocalizedString(side).ToUpperAndBold();
        }

        public void EnableColliders(bool isEnabled)
        {
            _collidersEnabled = isEnabled;
            // The true argument includes colliders on inactive children, so objects switched on
            // later keep the chosen state.
            foreach (Collider collider in uiObject.GetComponentsInChildren<Collider>(true))
            {
                collider.enabled = isEnabled;
            }
        }

        protected override void ResolveAssets()
        {
            _menuVariables = uiObject.GetComponent<MobileTeamSelectionPart1Variables>();
        }

        public override void Destroy()
        {
            _menuVariables = null;
            base.Destroy();
        }

        private bool IsSelectable(TeamData team)
        {
            // Locked teams are never selectable; all-star teams are selectable only while
            // SetAllStarTeamsEnable(true) is in effect.
            return !team.IsLocked && (_allStarTeamsEnabled || !team.IsAllStar);
        }

        private void RefreshTeamLabel(PlayingUser playingUser)
        {
            // With no teams there is no label to show and the index would be out of range.
            if (_teams == null || _teams.Count == 0)
            {
                return;
            }
            UILabel label = playingUser == PlayingUser.Player1 ? _menuVariables.Player1TeamLabel : _menuVariables.Player2TeamLabel;
            label.text = _teams[_teamIndex[(int)playingUser]].TeamName;
        }

        /// <summary>
        /// Moves the controlled player's pick to the next selectable team in the direction.
        /// </summary>
        private void BrowseTeams(int step)
        {
            int user = (int)_controlledUser;
            // At most Count moves: with 4 teams at index 0 and step -1, the index goes (0 - 1 + 4)
            // % 4 = 3, then 2, and so on. If no team is selectable the loop stops after a full
            // cycle, back where it started.
            for (int tries = 0; tries < _teams.Count; ++tries)
            {
                _teamIndex[user] = (_teamIndex[user] + step + _teams.Count) % _teams.Count;
                if (IsSelectable(_teams[_teamIndex[user]]))
                {
                    break;
                }
            }
            PlaySoundEvent(UISound.SoundType.eHighlight);
            RefreshTeamLabel(_controlledUser);
        }

        private void OnBackInput(bool isDown, Device device)
        {
            if (isDown && _collidersEnabled)
            {
                OnBackSelected();
            }
        }

        private void OnSelectInput(bool isDown, Device device)
        {
            if (!isDown || !_collidersEnabled || _teams == null || _teams.Count == 0)
            {
                return;
            }

            TeamData team = _teams[_teamIndex[(int)_controlledUser]];
            TeamSelectionData selection = new TeamSelectionData(_controlledUser);
            selection.TeamData = team;
            selection.Device = _devices[(int)_controlledUser];
            // The pick is dispatched even when unselectable; the last argument flags that case.
            OnItemSelected(selection, device, !IsSelectable(team));
        }

        private void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, Device device)
        {
            if (!isDown || !_collidersEnabled)
            {
                return;
            }

            switch (input)
            {
                case UIFocusController.GenericInputs.LeftBumper:
                    BrowseTeams(-1);
                    break;
                case UIFocusController.GenericInputs.RightBumper:
                    BrowseTeams(1);
                    break;
                case UIFocusController.GenericInputs.Action1:
                    PlaySoundEvent(UISound.SoundType.eSelect);
                    // The view only reports the swap; the side labels change through SetTeamSide.
                    DispatchEvent(UIEventID.eTeamSideSwapped, device);
                    break;
            }
        }
    }
}
