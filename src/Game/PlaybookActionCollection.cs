using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The actions of a fielder in a play, in order.
    /// </summary>
    [Serializable]
    public class PlaybookActionCollection
    {
        [SerializeField]
        private List<PlaybookAction> _actions = new List<PlaybookAction>();

        public List<PlaybookAction> Actions
        {
            get { return _actions; }
        }
    }
}
