/*
 * An asset holding the RBITeam list, indexed directly by eTeam value; GetTeam and SetTeam both use
 * the enum's integer value as the list position.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// ScriptableObject of reference RBITeam data
    /// </summary>
    public class RBITeamList : ScriptableObject
    {
        /// <summary>
        /// Versioning information
        /// </summary>
        [SerializeField]
        private string _version = null;

        /// <summary>
        /// List to index for accessing teams
        /// </summary>
        [SerializeField]
        private List<RBITeam> _RBITeams = null;

        public List<RBITeam> RBITeams
        {
            get
            {
                return _RBITeams;
            }
            set
            {
                _RBITeams = value;
            }
        }

        public string Version
        {
            set
            {
                _version = value;
            }
        }

        public RBITeam GetTeam(eTeam team)
        {
            // The list order must follow eTeam order. A value past the end throws
            // ArgumentOutOfRangeException, and a null list throws NullReferenceException.
            return _RBITeams[(int)team];
        }

        public void SetTeam(eTeam team, RBITeam newRBITeam)
        {
            // Replaces an existing entry in place and never adds one, so the list must already
            // reach this index.
            _RBITeams[(int)team] = newRBITeam;
        }
    }

}
