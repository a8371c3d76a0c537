using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// How one text of a uniform (name or back number) is drawn: colour, size, spacing, up to two
    /// outlines and a drop shadow.
    /// </summary>
    [Serializable]
    public class CYVERAUniformLabelInfo
    {
        public Color color = Color.white;
        public int fontSize = 32;
        public Vector2 offset = Vector2.zero;
        public int HSpacing = 0;

        public bool outline1 = false;
        public Color outlineColor1 = Color.black;
        public float outlineTickness1 = 0f;

        public bool outline2 = false;
        public Color outlineColor2 = Color.black;
        public float outlineTickness2 = 0f;

        public bool shadow = false;
        public Color shadowColor = Color.black;
        public Vector2 shadowDistance = Vector2.zero;

        public CYVERAUniformLabelInfo()
        {
        }
    }
}
