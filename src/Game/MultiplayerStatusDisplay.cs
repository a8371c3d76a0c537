/*
 * Switches two scene objects so that at most one search indicator shows: each method sets both
 * objects' active state, so the methods can be called in any order without leaving both on.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Shows, on the team selection, that an online opponent is being searched for.
    /// </summary>
    public class MultiplayerStatusDisplay : MonoBehaviour
    {
        /// <summary>
        /// Assigned in the inspector; every method needs both set.
        /// </summary>
        [SerializeField]
        private GameObject _searchingRankedOpponent = null;
        [SerializeField]
        private GameObject _searchingFriendlyOpponent = null;

        public void SearchingFor_RankedOpponent()
        {
            _searchingRankedOpponent.SetActive(true);
            _searchingFriendlyOpponent.SetActive(false);
        }

        public void SearchingFor_FriendlyOpponent()
        {
            _searchingRankedOpponent.SetActive(false);
            _searchingFriendlyOpponent.SetActive(true);
        }

        public void StopSearchingFor_Opponent()
        {
            _searchingRankedOpponent.SetActive(false);
            _searchingFriendlyOpponent.SetActive(false);
        }
    }
}
