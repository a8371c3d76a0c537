/*
 * Keeps one batter's game counters in a single int array with one slot per CumulativeStats value.
 * Each property reads its slot, IncreaseStat adds to one slot, and Add merges another batter's
 * totals into this one slot by slot.
 */
using System;

namespace Game
{
    /// <summary>
    /// One batter's counters for one game.
    /// </summary>
    [Serializable]
    public class BattingResults : SimulationResults<BattingResults>
    {
        /// <summary>
        /// Count must stay the last member, because it sets the array size and the merge loop's
        /// length. Add any new stat before it.
        /// </summary>
        public enum CumulativeStats
        {
            AtBat,
            Hit,
            Double,
            Triple,
            Homerun,
            Run,
            RunBattedIn,
            StrikeOut,
            Walk,
            HitByPitch,
            StolenBase,
            Count
        }

        private int[] _stats = new int[(int)CumulativeStats.Count];

        public BattingResults()
        {
        }

        public int AtBats { get { return _stats[(int)CumulativeStats.AtBat]; } }
        public int Hits { get { return _stats[(int)CumulativeStats.Hit]; } }
        public int Doubles { get { return _stats[(int)CumulativeStats.Double]; } }
        public int Triples { get { return _stats[(int)CumulativeStats.Triple]; } }
        public int Homeruns { get { return _stats[(int)CumulativeStats.Homerun]; } }
        public int Runs { get { return _stats[(int)CumulativeStats.Run]; } }
        public int RunsBattedIn { get { return _stats[(int)CumulativeStats.RunBattedIn]; } }
        public int StrikeOuts { get { return _stats[(int)CumulativeStats.StrikeOut]; } }
        public int Walks { get { return _stats[(int)CumulativeStats.Walk]; } }
        public int HitByPitch { get { return _stats[(int)CumulativeStats.HitByPitch]; } }
        public int StolenBases { get { return _stats[(int)CumulativeStats.StolenBase]; } }

        /// <summary>
        /// Hits per at-bat; 0 without at-bats.
        /// </summary>
        public float BattingAverage
        {
            // The float cast avoids integer division. For example, 3 hits in 10 at-bats gives 0.3
            // rather than 0.
            get { return AtBats == 0 ? 0f : (float)Hits / AtBats; }
        }

        public void IncreaseStat(CumulativeStats stat, int qty)
        {
            // The argument is not range-checked: Count, or any out-of-range cast, throws
            // IndexOutOfRangeException. A negative qty lowers the counter.
            _stats[(int)stat] += qty;
        }

        /// <summary>
        /// Adds every counter of other to this one.
        /// </summary>
        public void Add(BattingResults other)
        {
            for (int i = 0; i < _stats.Length; ++i)
            {
                // Both arrays come from the same field initializer, so their lengths match.
                _stats[i] += other._stats[i];
            }
        }
    }
}
