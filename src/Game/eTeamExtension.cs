/*
 * Team list and lookup helpers. The team lists are built lazily on first request and cached in
 * static fields, and the alphabetical list and the two index dictionaries are derived from the
 * normal-team list. League, division, all-star and uniform data come from the simulation data
 * manager's team info, and uniform textures are searched for in a supplied bank.
 */
using System.Collections.Generic;

namespace Game
{
    public static class eTeamExtension
    {

        /// <summary>
        /// These caches are shared by all callers: each getter returns the same list instance every
        /// time, so changing a returned list changes what later callers see.
        /// </summary>
        static private List<eTeam> kAllTeams = null;
        static private List<eTeam> kAllTeamsExceptAllStars = null;

        static private Dictionary<eTeam, int> _teamOrderDictionaryTeamToSortIndex = null;
        static private Dictionary<int, eTeam> _teamOrderDictionarySortIndexToTeam = null;

        static private List<eTeam> kAllTeamsOrderedExceptAllStars = null;

        /// <summary>
        /// Contains every value from 0 up to, but not including, Count.
        /// </summary>
        public static List<eTeam> GetAllTeams()
        {
            if (kAllTeams == null)
            {
                kAllTeams = new List<eTeam>();
                for (int i = 0; i < (int)eTeam.Count; ++i)
                {
                    kAllTeams.Add((eTeam)i);
                }
            }

            return kAllTeams;
        }

        /// <summary>
        /// Assumes normal teams occupy the values below NormalTeamCount; values from
        /// NormalTeamCount upward are left out.
        /// </summary>
        public static List<eTeam> GetAllTeamsExceptAllStars()
        {
            if (kAllTeamsExceptAllStars == null)
            {
                kAllTeamsExceptAllStars = new List<eTeam>();
                for (int i = 0; i < (int)eTeam.NormalTeamCount; ++i)
                {
                    kAllTeamsExceptAllStars.Add((eTeam)i);
                }
            }

            return kAllTeamsExceptAllStars;
        }

        /// <summary>
        /// Sorted once by the team names in the simulation data, so that data must be available on
        /// the first call; later name changes do not reorder the cache.
        /// </summary>
        public static List<eTeam> GetAllTeamsOrderedExceptAllStars()
        {
            if (kAllTeamsOrderedExceptAllStars == null)
            {
                kAllTeamsOrderedExceptAllStars = new List<eTeam>();
                kAllTeamsOrderedExceptAllStars.AddRange(GetAllTeamsExceptAllStars());
                kAllTeamsOrderedExceptAllStars.Sort(
                    delegate(eTeam t1, eTeam t2)
                    {
                        var team1 = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(t1);
                        var team2 = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(t2);
                        return team1.Name.CompareTo(team2.Name);
                    });
            }

            return kAllTeamsOrderedExceptAllStars;
        }

        /// <summary>
        /// Builds the team-to-index and index-to-team maps from the alphabetical list; both maps
        /// are rebuilt together if either one is missing.
        /// </summary>
        public static void InitDictionaries()
        {
            if (kAllTeamsOrderedExceptAllStars == null)
            {
                GetAllTeamsOrderedExceptAllStars();
            }

            if (_teamOrderDictionaryTeamToSortIndex == null || _teamOrderDictionarySortIndexToTeam == null)
            {
                _teamOrderDictionaryTeamToSortIndex = new Dictionary<eTeam, int>();
                _teamOrderDictionarySortIndexToTeam = new Dictionary<int, eTeam>();
                for (int i = 0; i < kAllTeamsOrderedExceptAllStars.Count; ++i)
                {
                    _teamOrderDictionaryTeamToSortIndex.Add(kAllTeamsOrderedExceptAllStars[i], i);
                    _teamOrderDictionarySortIndexToTeam.Add(i, kAllTeamsOrderedExceptAllStars[i]);
                }
            }
        }

        /// <summary>
        /// The keys are exactly the values 0 to N-1 for N normal teams, so the range check
        /// guarantees the key exists; all-star teams, None and negative values return -1. Example:
        /// the team whose name sorts first returns 0.
        /// </summary>
        public static int GetSortIndexFromTeam(this eTeam team)
        {
            InitDictionaries();
            if (team >= 0 && team < (eTeam)_teamOrderDictionaryTeamToSortIndex.Count)
            {
                return _teamOrderDictionaryTeamToSortIndex[team];
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Inverse of GetSortIndexFromTeam; an index outside 0 to N-1 yields None.
        /// </summary>
        public static eTeam GetTeamFromSortIndex(int index)
        {
            InitDictionaries();
            if (index >= 0 && index < _teamOrderDictionarySortIndexToTeam.Count)
            {
                return _teamOrderDictionarySortIndexToTeam[index];
            }
            else
            {
                return eTeam.None;
            }
        }

        /// <summary>
        /// Treats NL_AllStar and the value equal to NormalTeamCount as the all-star teams.
        /// </summary>
        public static bool IsAllStar(this eTeam team)
        {
            return team == eTeam.NormalTeamCount || team == eTeam.NL_AllStar;
        }

        public static eLeague GetLeague(this eTeam team)
        {
            return (ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(team)).League;
        }

        public static eDivision GetDivision(this eTeam team)
        {
            return (ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(team)).Division;
        }

        /// <summary>
        /// American League teams map to the AL all-star team, and any other league maps to the NL
        /// one.
        /// </summary>
        public static eTeam CorrespondingAllStar(this eTeam team)
        {
            return ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(team).League == eLeague.American ? eTeam.AL_AllStar : eTeam.NL_AllStar;
        }

        /// <summary>
        /// Home comes first and away has Id 1. Each alternate takes the current list count as both
        /// its Id and its uniform type for the texture lookup, so alternates get 2, 3 and 4 in
        /// order, and the one at Id 4 is relabelled retro.
        /// </summary>
        public static List<UniformSelectionData> GetUniformMenuData(this eTeam team, UniformTexturesBank uniformTextures)
        {
            List<UniformSelectionData> menuData = new List<UniformSelectionData>()
      {
        new UniformSelectionData() 
        {
          Uniform = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(team).HomeUniform,
          Label = UILocalization.kHomeUniformLabel,
          UniformTexture2D = GetUniformTexture(team, eUniformType.Home, uniformTextures)
        },
        new UniformSelectionData() 
        {
          Id = 1,
          Uniform = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(team).AwayUniform,
          Label = UILocalization.kAwayUniformLabel,
          UniformTexture2D = GetUniformTexture(team, eUniformType.Away, uniformTextures)
        }
      };

            foreach (eUniform alternateUniform in ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(team).AlternateUniforms)
            {
                UniformSelectionData current = new UniformSelectionData()
                {
                    Id = menuData.Count,
                    Uniform = alternateUniform,
                    Label = UILocalization.kAlternateUniformLabel,
                    UniformTexture2D = GetUniformTexture(team, (eUniformType)menuData.Count, uniformTextures)
                };

                if (current.Id == 4)
                {
                    current.Label = UILocalization.kRetroUniformLabel;
                }

                menuData.Add(current);
            }

            return menuData;
        }

        /// <summary>
        /// Linear search for the first entry matching both team and uniform type; returns null when
        /// the bank has no such team or uniform.
        /// </summary>
        private static UnityEngine.Texture2D GetUniformTexture(eTeam team, eUniformType uniformType, UniformTexturesBank uniformTextures)
        {
            for (int teamIndex = 0; teamIndex < uniformTextures.TeamUniformInfos.Length; ++teamIndex)
            {
                if (uniformTextures.TeamUniformInfos[teamIndex].Team == team)
                {
                    for (int uniformIndex = 0; uniformIndex < uniformTextures.TeamUniformInfos[teamIndex].Uniform.Length; ++uniformIndex)
                    {
                        if (uniformTextures.TeamUniformInfos[teamIndex].Uniform[uniformIndex].Type == uniformType)
                        {
                            return uniformTextures.TeamUniformInfos[teamIndex].Uniform[uniformIndex].Texture;
                        }
                    }
                }
            }

            return null;
        }
    }
}
