using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// One play of the playbook: the situation it answers and the actions of each fielder.
    /// </summary>
    [Serializable]
    public class PlaybookPlay
    {
        [SerializeField]
        private PlayLocation _playLocation;

        [SerializeField]
        private RunnersOnBase _runnersOnBase;

        /// <summary>
        /// None or Both: the play applies whichever side the ball lands on.
        /// </summary>
        [SerializeField]
        private FieldSide _landingSide = FieldSide.None;

        [SerializeField]
        private List<PlaybookFielder> _fielders = new List<PlaybookFielder>();

        public List<PlaybookFielder> Fielders
        {
            get { return _fielders; }
        }

        public bool Matches(PlayLocation playLocation, RunnersOnBase runnersOnBase, FieldSide landingSide)
        {
            bool anySide = _landingSide == FieldSide.None || _landingSide == FieldSide.Both;
            return _playLocation == playLocation && _runnersOnBase == runnersOnBase && (anySide || _landingSide == landingSide);
        }
    }
}
