/*
 * Stores the user's rosters as one serializable list, plus a sorted, unsaved list of their names
 * that LoadRosterNames rebuilds from the rosters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;

namespace Game.SaveGame
{
    [Serializable]
    public class RosterCollection : ISerializable
    {
        const string _kRosterCountKey = "a";
        const string _kRosterKey = "b";

        List<RBIRoster> _userRosters;
        /// <summary>
        /// This list is not written to the stream, so after deserialization RosterNames stays null
        /// until LoadRosterNames runs.
        /// </summary>
        [NonSerialized]
        List<string> _rosterNames;

        public RosterCollection()
        {
            _userRosters = new List<RBIRoster>();
            _rosterNames = new List<string>();
            LoadRosterNames();
        }

        /// <summary>
        /// Rebuilds _userRosters through Utils from the count key and the item key; _rosterNames is
        /// left null here.
        /// </summary>
        public RosterCollection(SerializationInfo info, StreamingContext context)
        {
            Utils.InitializeDeserializedList(ref info, ref _userRosters, _kRosterCountKey, _kRosterKey);
        }

        public List<RBIRoster> UserRosters
        {
            get
            {
                return _userRosters;
            }
            set
            {
                _userRosters = value;
            }
        }

        public List<string> RosterNames
        {
            get
            {
                return _rosterNames;
            }
            set
            {
                _rosterNames = value;
            }
        }

        /// <summary>
        /// The Select below replaces _rosterNames with a new list, so the list allocated or cleared
        /// just before is discarded. A caller still holding the old list sees it emptied or
        /// unchanged. Names are sorted with the default string comparer, so rosters named Zeta and
        /// Alpha give Alpha, Zeta.
        /// </summary>
        public void LoadRosterNames()
        {
            if (_rosterNames == null)
            {
                _rosterNames = new List<string>(_userRosters.Count);
            }
            else
            {
                _rosterNames.Clear();
            }
            _rosterNames = _userRosters.Select(s => s.Name).ToList();
            _rosterNames.Sort();
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Utils.InitializeSerializedList(ref info, ref _userRosters, _kRosterCountKey, _kRosterKey);
        }
    }
}
