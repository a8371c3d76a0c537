/*
 * Fills one league-leaders row from PlayerStatData and reports clicks back to the shared
 * league-leaders view. That view also decides whether batting or pitching stats are shown.
 */
using UnityEngine;

namespace Game
{
    public class LeagueLeadersRenderer : UIRenderer<PlayerStatData>
    {
        [SerializeField]
        private UILabel _rank;

        [SerializeField]
        private UITexture _teamIcon;

        [SerializeField]
        private UILabel _position;

        [SerializeField]
        private UILabel _playerName;

        [SerializeField]
        private GameObject _highlight;

        [SerializeField]
        private UILabel[] _stat = new UILabel[15];

        public PlayerStatData Data
        {
            get;
            protected set;
        }

        public override void SetData(PlayerStatData obj)
        {
            Data = obj;
            SetVisual();
        }

        private void SetVisual()
        {
            _rank.text = Data.RankNumber.ToString();

            var teamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(Data.PlayerTeam);
            _teamIcon.mainTexture = ManagerSingleton<UITextureManager>.Instance.TeamLogoTextures[(int)teamInfo.Id];

            _position.text = Data.Position.GetPositionShortName();
            // Takes the first character of PlayerFirstName, then a period, a space and the last
            // name; an empty first name would throw here.
            _playerName.text = Data.PlayerFirstName[0] + ". " + Data.PlayerLastName;

            // Label i shows the stat whose enum value is i, so the label order in the inspector
            // must follow the enum order.
            for (int i = 0; i < _stat.Length; ++i)
            {
                if (UIScreenFactory.LeagueLeadersViewInstance.ShowPitchingStats)
                {
                    _stat[i].text = Data.GetPitchingStats((PlayerStatData.PitchingScreenStats)i);
                }
                else
                {
                    _stat[i].text = Data.GetBattingStats((PlayerStatData.BattingScreenStats)i);
                }
            }
        }

        public void SetHighlighted(bool isHighlighted)
        {
            _highlight.SetActive(isHighlighted);
        }

        public void OnClick()
        {
            // Ranks start at 1 and focus indices at 0, so rank 1 focuses entry 0.
            UIScreenFactory.LeagueLeadersViewInstance.SetPlayerStatsFocus(Data.RankNumber - 1);
        }
    }
}
