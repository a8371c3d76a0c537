/*
 * Fills one leaderboard row from LeaderboardData: rank, gamer tag, favourite-team logo and sixteen
 * stat labels in a fixed index order. Rate stats get special text for edge cases, such as "INF"
 * for infinite values and "0.00" for a negative ERA. Rows with fewer than ten wins plus losses
 * show "--" for their rate stats. A row marked _isYouStat instead recomputes those stats from its
 * counting stats through a PlayerStats record.
 */
using Game;
using GameFramework;
using GameFramework.Math;
using UnityEngine;

namespace Game
{
    public class LeaderboardRenderer : UIRenderer<LeaderboardData>
    {
        #region Editor Properties

        [SerializeField]
        private UILabel _rank;

        [SerializeField]
        private UITexture _icon;

        [SerializeField]
        private UILabel _gamerTag;

        [SerializeField]
        private UILabel[] _stat;

        /// <summary>
        /// When set, the gamer tag is wrapped in NGUI bold tags, and short records are recomputed
        /// rather than blanked.
        /// </summary>
        [SerializeField]
        private bool _isYouStat = false;

        #endregion

        public LeaderboardData Data
        {
            get;
            protected set;
        }

        public override void SetData(LeaderboardData obj)
        {
            Data = obj;
            SetVisual();
        }

        private void SetVisual()
        {
            _rank.text = Data.Rank.ToString();

            //
            // Highlight gamer tag
            string tag = Data.GamerTag;

            if (_isYouStat)
            {
                _gamerTag.text = "[b]" + tag + "[/b]";
            }
            else
            {
                _gamerTag.text = tag;
            }

            //
            // Update the team icon
            eTeam teamId = eTeam.None;
            // FavTeam is cast straight to eTeam. eTeam.None falls back to logo slot 0; any other
            // value indexes the logo table by its integer value.
            teamId = (eTeam)Data.FavTeam;

            if (teamId != eTeam.None)
            {
                _icon.mainTexture = ManagerSingleton<UITextureManager>.Instance.TeamLogoTextures[(int)teamId];
            }
            else
            {
                _icon.mainTexture = ManagerSingleton<UITextureManager>.Instance.TeamLogoTextures[0];
            }
            //
            // Update the stats
            // when changing these just make sure to update the pitching data too
            _stat[0].text = Data.Wins.ToString();
            _stat[1].text = Data.WinPer.ToString(".000");
            _stat[2].text = Data.WinStreak.ToString();
            _stat[3].text = Data.Runs.ToString();
            _stat[4].text = Data.Hits.ToString();
            _stat[5].text = Data.Doubles.ToString();
            _stat[6].text = Data.Triples.ToString();
            _stat[7].text = Data.HomeRuns.ToString();
            _stat[8].text = Data.Walks.ToString();
            _stat[9].text = Data.StolenBases.ToString();
            _stat[10].text = Data.CaughtStealing.ToString();
            _stat[11].text = GetAverageToString(Data.AVG);
            // Zero at-bats shows "INF" in place of the slugging value the data holds.
            if (Data.AtBats == 0)
            {
                _stat[12].text = "INF";
            }
            else
            {
                _stat[12].text = GetAverageToString(Data.SluggingPer);
            }

            // A negative ERA is shown as 0.00 and positive infinity as INF; otherwise the ERA gets
            // two decimals, so 3.456 gives "3.46".
            if (Data.ERA < 0.0)
            {
                _stat[13].text = "0.00";
            }
            else if (float.IsPositiveInfinity((float)Data.ERA))
            {
                _stat[13].text = "INF";
            }
            else
            {
                _stat[13].text = Data.ERA.ToString("0.00");
            }
            
            _stat[14].text = Data.Strikeouts.ToString();
            _stat[15].text = float.IsPositiveInfinity((float)Data.Whip) ? "INF" : Data.Whip.ToString("0.00");

            // Ten decisions is the cutoff. For example, 6 wins and 3 losses is 9, so the rate
            // stats at indices 1, 11, 12, 13 and 15 are replaced.
            if (Data.Wins + Data.Losses < 10)
            {
                if ( ! _isYouStat )
                {
                    _stat[1].text = "--";
                    _stat[11].text = "--";
                    _stat[12].text = "--";
                    _stat[13].text = "--";
                    _stat[15].text = "--";
                }
                else
                {
                    // A fresh PlayerStats record is filled from the row's counts so its own
                    // average, ERA and WHIP methods produce the values.
                    PlayerStats ps = new PlayerStats();
                    ps.InitRecord(5, 7.0f);
                    ps.Wins = (int)Data.Wins;
                    ps.Losses = (int)Data.Losses;
                    ps.Hits = (int)Data.Hits;
                    ps.Doubles = (int)Data.Doubles;
                    ps.Triples = (int)Data.Triples;
                    ps.HomeRuns = (int)Data.HomeRuns;
                    ps.AtBats = (int)Data.AtBats;
                    ps.EarnedRuns = (int)Data.EarnedRuns;
                    ps.OutsRecorded = (int)Data.Outs;
                    ps.HitsAgainst = (int)Data.HitsAgainst;
                    ps.WalksAgainst = (int)Data.WalksAgainst;

                    // Win percentage is guarded against zero decisions; 3 wins and 2 losses gives
                    // 0.6, shown as ".600".
                    _stat[1].text = ((ps.Wins + ps.Losses == 0) ? 0.0 : (double)ps.Wins / (double)(ps.Wins + ps.Losses)).ToString(".000");
                    _stat[11].text = GetAverageToString(ps.GetAVG());
                    if (ps.AtBats == 0)
                    {
                        _stat[12].text = "INF";
                    }
                    else
                    {
                        // With at-bats present, slugging is computed here from total bases over
                        // at-bats.
                        _stat[12].text = GetAverageToString((double)(ps.Hits + ps.Doubles + 2 * ps.Triples + 3 * ps.HomeRuns) / (double)ps.AtBats);
                    }

                    if (ps.GetERA() < 0f)
                    {
                        _stat[13].text = "0.00";
                    }
                    else if (float.IsPositiveInfinity(ps.GetERA()))
                    {
                        _stat[13].text = "INF";
                    }
                    else
                    {
                        _stat[13].text = ps.GetERA().ToString("0.00");
                    }
                    // WHIP uses the same INF check as the data-based path above.
                    _stat[15].text = float.IsPositiveInfinity(ps.GetWHIP()) ? "INF" : ps.GetWHIP().ToString("0.00");
                }
            }
        }

        /// <summary>
        /// Formats rates to three decimals with no leading zero, so 0.3125 gives ".313". Values
        /// within 0.0001 of 1 are shown as "1.00" instead.
        /// </summary>
        private string GetAverageToString(double value, bool isPitchingStat = false)
        {
            return FloatExt.AreEqual((float)value, 1f, 0.0001f) ? "1.00" : value.ToString(".000");
        }
    }
}
