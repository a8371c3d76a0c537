using UnityEngine;

namespace Game
{
    /// <summary>
    /// Crowd colouring: a crowd texture is split in MaterialDivision colour variants; variants from
    /// LocalColorStartIndex on wear the home team's colours and are picked with LocalColorWeight,
    /// the others with OtherColorWeight.
    /// </summary>
    public class CrowdConstants : ScriptableObject
    {
        public int MaterialDivision { get { return _materialDivision; } }
        public int LocalColorStartIndex { get { return _localColorStartIndex; } }
        public float LocalColorWeight { get { return _localColorWeight; } }
        public float OtherColorWeight { get { return _otherColorWeight; } }

        /* private attributes */
        [SerializeField] private int _materialDivision = 4;
        [SerializeField] private int _localColorStartIndex = 2;
        [SerializeField] private float _localColorWeight = 3.0f;
        [SerializeField] private float _otherColorWeight = 1.0f;
    }
}
