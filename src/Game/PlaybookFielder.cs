/*
 * Pairs a fielder's starting PlayLocation with the ordered actions he carries out in a play. The
 * action collection starts as an empty instance rather than null, so callers can read its Actions
 * at once.
 */
using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// What one fielder does in a play.
    /// </summary>
    [Serializable]
    public class PlaybookFielder
    {
        [SerializeField]
        private PlayLocation _fielderPosition;

        [SerializeField]
        private PlaybookActionCollection _fielderActions = new PlaybookActionCollection();

        public PlayLocation FielderPosition
        {
            get { return _fielderPosition; }
        }

        public PlaybookActionCollection FielderActions
        {
            get { return _fielderActions; }
        }
    }
}
