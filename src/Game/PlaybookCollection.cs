using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// All the plays of the defensive playbook.
    /// </summary>
    [Serializable]
    public class PlaybookCollection
    {
        [SerializeField]
        private List<PlaybookPlay> _plays = new List<PlaybookPlay>();

        /// <summary>
        /// The play for a ball fielded at playLocation with these runners on base, landing on
        /// this side of the field; null when the playbook has none.
        /// </summary>
        public PlaybookPlay Get(PlayLocation playLocation, RunnersOnBase runnersOnBase, FieldSide landingSide)
        {
            return _plays.Find(p => p.Matches(playLocation, runnersOnBase, landingSide));
        }
    }
}
