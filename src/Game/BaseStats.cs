/*
 * Stores attributes as serialized lists of stat-and-value pairs, one list for the current year and
 * one for the previous year. Looks a stat up by linear search in the chosen list and gives zero
 * when the stat is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Only the constructor and Unity's serializer write the stat and value; the properties are
    /// read-only.
    /// </summary>
    [Serializable]
    public class StatPair
    {
        [SerializeField]
        private eStats _stat;

        [SerializeField]
        private float _value;

        public StatPair( eStats s, float v )
        {
            _stat = s;
            _value = v;
        }

        public eStats Stat{ get{ return _stat; } }
        public float Value{ get{ return _value; } }

    }

    /// <summary>
    /// Base Stats class contains all game attribute values
    /// </summary>
    [Serializable]
    public abstract class BaseStats
    {
        [SerializeField]
        private int _id;

        [SerializeField]
        protected List<StatPair> _statsList;

        [SerializeField]
        protected List<StatPair> _statsList_PreviousYear;

        #region properties

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        #endregion

        #region public

        /// <summary>
        /// Find returns the first matching pair, so with duplicates the earlier entry wins. A stat
        /// missing from the chosen list, for example Curve absent from the previous-year list,
        /// yields 0, the same as a stored zero.
        /// </summary>
        public float GetStat( eStats statType, bool currentYear = true)
        {
            float retVal = 0.0f;
            StatPair pair;
            if(currentYear == true)
            {
                pair = _statsList.Find(x => x.Stat == statType);
            }
            else
            {
                pair = _statsList_PreviousYear.Find(x => x.Stat == statType);
            }
            if( pair != null ) { retVal = pair.Value; }
            return retVal;
        }

        #endregion public
    }
}
