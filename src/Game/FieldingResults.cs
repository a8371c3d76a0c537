/*
 * Keeps one int counter per CumulativeStats entry and exposes the error counter.
 */
using System;

namespace Game
{
    /// <summary>
    /// One fielder's counters for one game.
    /// </summary>
    [Serializable]
    public class FieldingResults : SimulationResults<FieldingResults>
    {
        public enum CumulativeStats
        {
            Error,
            Count
        }

        /// <summary>
        /// Count is the last enum member, so the array has one slot per stat before it.
        /// </summary>
        private int[] _stats = new int[(int)CumulativeStats.Count];

        public FieldingResults()
        {
        }

        public int Errors { get { return _stats[(int)CumulativeStats.Error]; } }

        public void IncreaseStat(CumulativeStats stat, int qty)
        {
            _stats[(int)stat] += qty;
        }
    }
}
