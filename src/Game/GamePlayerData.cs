/*
 * Pairs a PlayerData with a current stamina value that is never stored below zero. When the
 * constructor is told to set stamina, it uses the saved per-season record in Franchise or
 * Postseason games whose active season has a roster size of 25. Otherwise it uses the pitcher's
 * full PitchingStats stamina. LowerStamina then subtracts a cost per pitch-speed type, taken from
 * the PitchCalculator constants.
 */
using UnityEngine;

namespace Game
{
    public class GamePlayerData
    {
        private const float kDefaultStamina = 25.0f;

        // MEMBER VARIABLES
        
        private PlayerData _playerData;
        /// <summary>
        /// Stays 0 when the constructor is told not to set stamina.
        /// </summary>
        private float _stamina;

        // INIT

        public GamePlayerData(PlayerData playerData, bool setStamina, eTeam team)
        {
            _playerData = playerData;

            if (setStamina)
            {
                switch (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode)
                {
                    case eGameMode.Franchise:
                    case eGameMode.Postseason:
                        {
                            ISeason season = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;

                            if (season.RosterSize == 25)
                            {
                                TeamPlayerStats stats = null;

                                // For an all-star team, the stats lookup uses the player's own
                                // team instead of the team passed in.
                                if (team.IsAllStar())
                                {
                                    stats = season.GetTeamPlayerStatsForTeam(playerData.Team);
                                }
                                else
                                {
                                    stats = season.GetTeamPlayerStatsForTeam(team);
                                }

                                Stamina = stats.GetPlayerStatsRecord(playerData.Id).SavedStamina;
                            }
                            else
                            {
                                // A season with another roster size starts the player at full
                                // stamina instead of the saved value.
                                Stamina = PlayerData.PitchingStats.Stamina;
                            }
                        }
                        break;

                    default:
                        Stamina = PlayerData.PitchingStats.Stamina;
                        break;
                }
            }
        }

        // PROPERTIES

        public PlayerData PlayerData
        {
            get { return _playerData; }
            set { _playerData = value; }
        }

        public float Stamina
        {
            get { return _stamina; }
            // Clamped at zero, e.g. 3 minus a cost of 5 stores 0, not -2.
            set { _stamina = Mathf.Max(value, 0); }
        }

        public float MaxStamina
        {
            get
            {
                // Falls back to 25 when player data or pitching stats are missing. Stamina itself
                // is not capped by this value.
                float maxStamina = kDefaultStamina;
                if (PlayerData != null && PlayerData.PitchingStats != null)
                {
                    maxStamina = PlayerData.PitchingStats.Stamina;
                }

                return maxStamina;
            }
        }

        // METHODS

        public void LowerStamina(PitchSpeedType type)
        {
            LowerStamina(ManagerSingleton<PitchCalculator>.Instance.PitchConstants.GetStaminaCost(type));
        }

        private void LowerStamina(float qty)
        {
            // Goes through the Stamina setter so the zero floor applies.
            Stamina -= qty;
        }
    }
}
