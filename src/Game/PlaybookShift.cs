using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A defensive alignment: the spot of each fielder, indexed by PlayLocation.
    /// </summary>
    [Serializable]
    public class PlaybookShift
    {
        [SerializeField]
        private Vector3[] _positions = new Vector3[9];

        public Vector3 Get(PlayLocation fielderLocation)
        {
            int index = (int)fielderLocation;
            return (_positions != null && index >= 0 && index < _positions.Length) ? _positions[index] : Vector3.zero;
        }
    }
}
