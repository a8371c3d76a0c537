/*
 * Keeps one pitcher's counters in a single int array indexed by the CumulativeStats values.
 * IncreaseStat bumps one slot, Add sums another result into this one slot by slot so several games
 * can fold into one total, and the named properties only read slots.
 */
using System;

namespace Game
{
    /// <summary>
    /// One pitcher's counters for one game.
    /// </summary>
    [Serializable]
    public class PitchingResults : SimulationResults<PitchingResults>
    {
        public enum CumulativeStats
        {
            Out,
            Win,
            Loss,
            Save,
            BlownSave,
            Run,
            EarnedRun,
            Hit,
            Double,
            Triple,
            Homerun,
            StrikeOut,
            Walk,
            HitByPitch,
            /// <summary>
            /// Count is not a stat: it sizes the array, so a new stat must go before it.
            /// </summary>
            Count
        }

        private int[] _stats = new int[(int)CumulativeStats.Count];

        public PitchingResults()
        {
        }

        public int Outs { get { return _stats[(int)CumulativeStats.Out]; } }
        public int Wins { get { return _stats[(int)CumulativeStats.Win]; } }
        public int Losses { get { return _stats[(int)CumulativeStats.Loss]; } }
        public int Saves { get { return _stats[(int)CumulativeStats.Save]; } }
        public int BlownSaves { get { return _stats[(int)CumulativeStats.BlownSave]; } }
        public int Runs { get { return _stats[(int)CumulativeStats.Run]; } }
        public int EarnedRuns { get { return _stats[(int)CumulativeStats.EarnedRun]; } }
        public int Hits { get { return _stats[(int)CumulativeStats.Hit]; } }
        public int Doubles { get { return _stats[(int)CumulativeStats.Double]; } }
        public int Triples { get { return _stats[(int)CumulativeStats.Triple]; } }
        public int Homeruns { get { return _stats[(int)CumulativeStats.Homerun]; } }
        public int StrikeOuts { get { return _stats[(int)CumulativeStats.StrikeOut]; } }
        public int Walks { get { return _stats[(int)CumulativeStats.Walk]; } }
        public int HitByPitch { get { return _stats[(int)CumulativeStats.HitByPitch]; } }

        public void IncreaseStat(CumulativeStats stat, int qty)
        {
            // qty is added as given, so a negative value lowers the counter; passing Count throws
            // IndexOutOfRangeException.
            _stats[(int)stat] += qty;
        }

        public void Add(PitchingResults other)
        {
            // Both arrays have Count slots, so slot i is the same stat in each: for example, 3
            // outs here plus 2 in other gives 5.
            for (int i = 0; i < _stats.Length; ++i)
            {
                _stats[i] += other._stats[i];
            }
        }
    }
}
