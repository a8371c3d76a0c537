/*
 * A mutable record of one bat swing: a swinging flag, the two 2D endpoints of the current bat
 * segment, and a swing time.
 */
using UnityEngine;

namespace Game
{
    public class SwingInfo
    {
        public bool                     IsSwinging;
        public Vector2                  CurrentBatSegBegin;
        public Vector2                  CurrentBatSegEnd;
        public float                    SwingTime;

        /// <summary>
        /// SwingTime keeps its default of zero.
        /// </summary>
        public SwingInfo()
        {
            IsSwinging          = false;
            CurrentBatSegBegin  = new Vector2();
            CurrentBatSegEnd    = new Vector2();
        }
    }
}
