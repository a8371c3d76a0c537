using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Tuning asset holding the AI values of every difficulty, one entry per difficulty and side
    /// control (human or CPU).
    /// </summary>
    public class DifficultyConstants : ScriptableObject
    {
        /// <summary>
        /// The entry for this difficulty and control; null when the asset has none.
        /// </summary>
        public DifficultyData GetCurrentDifficultyData(eAiDifficulty difficulty, eTeamControl teamControl)
        {
            return _difficultyDatas.Find(data => data.AiDifficulty == difficulty && data.TeamControlType == teamControl);
        }

        /* private attributes */
        [SerializeField] private List<DifficultyData> _difficultyDatas = new List<DifficultyData>();
    }
}
