using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Regulation field dimensions used to place the batter boxes beside home plate.
    /// </summary>
    public class FieldDimensionConstants : ScriptableObject
    {
        [Serializable]
        public class BatterBoxDimensions
        {
            /// <summary>
            /// Box size in feet.
            /// </summary>
            public int Width = 4;
            public int Length = 6;

            /// <summary>
            /// Inches between the box's inner line and the edge of home plate.
            /// </summary>
            public float DistanceToHome = 6.0f;

            /// <summary>
            /// Inches from home plate's position to the box centres along the pitching line.
            /// </summary>
            public float VerticalOffset = 8.5f;
        }

        [Serializable]
        public class BaseDimensions
        {
            /// <summary>
            /// Home plate width in inches.
            /// </summary>
            public int HomeWidth = 17;
        }

        public BatterBoxDimensions BatterBoxes { get { return _batterBoxes; } }
        public BaseDimensions Bases { get { return _bases; } }

        /* private attributes */
        [SerializeField] private BatterBoxDimensions _batterBoxes = new BatterBoxDimensions();
        [SerializeField] private BaseDimensions _bases = new BaseDimensions();
    }
}
