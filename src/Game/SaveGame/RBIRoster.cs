/*
 * A named, saved set of teams with a save timestamp kept as text, written and read through
 * ISerializable. The name uses key "a", the team list goes through the Utils list helpers with
 * count key "b" and item key "c", and the timestamp text uses key "d". SaveDate turns that text
 * back into a DateTime using the same format string that produced it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System;
using System.Globalization;

namespace Game.SaveGame
{
    [Serializable]
    public class RBIRoster : ISerializable
    {
        private const string _kRosterNameKey = "a";

        private const string _kRosterTeamListCountKey = "b";
        private const string _kRosterTeamListKey = "c";

        private const string _kRosterTeamListDateKey = "d";

        private const string _kDateStorageFormatString = "MMDDYYHHmmss";

        [SerializeField]
        private string _name;

        [SerializeField]
        private List<RBITeam> _RBITeams;

        [SerializeField]
        private string _saveDate;

        /// <summary>
        /// Leaves the name, teams and timestamp null, so SaveDate throws until a stored date is
        /// loaded.
        /// </summary>
        public RBIRoster()
        {

        }

        public RBIRoster(string name, List<RBITeam> teamList)
        {
            _name = name;
            _RBITeams = teamList;
            _saveDate = DateTime.Now.ToString(_kDateStorageFormatString);
        }
        public RBIRoster(RBIRoster rosterToCopy)
        {
            _name = rosterToCopy._name;
            // The copy shares the same team list object rather than duplicating it, and it stamps
            // a new save time instead of keeping the source's.
            _RBITeams = rosterToCopy._RBITeams;
            _saveDate = DateTime.Now.ToString(_kDateStorageFormatString);
        }

        public RBIRoster(SerializationInfo info, StreamingContext context)
        {
            _name = (string)info.GetValue((_kRosterNameKey), typeof(string));

            Utils.InitializeDeserializedList(ref info, ref _RBITeams, _kRosterTeamListCountKey, _kRosterTeamListKey);

            _saveDate = (string)info.GetValue(_kRosterTeamListDateKey, typeof(string));
        }

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        public List<RBITeam> TeamList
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

        public DateTime SaveDate
        {
            get
            {
                // Throws FormatException when the stored text does not fit the format, and this
                // parse runs on every read.
                return DateTime.ParseExact(_saveDate, _kDateStorageFormatString, CultureInfo.InvariantCulture);
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(_kRosterNameKey, _name);

            Utils.InitializeSerializedList(ref info, ref _RBITeams, _kRosterTeamListCountKey, _kRosterTeamListKey);

            info.AddValue(_kRosterTeamListDateKey, _saveDate);
        }
    }
}
