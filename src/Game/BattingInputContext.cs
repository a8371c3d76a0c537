/*
 * Stores designer-edited batting tables as a Unity ScriptableObject asset: a list of entries, each
 * tying one HitQuality to a list of hit-type and probability pairs. The nested classes are plain
 * serializable containers. SerializeField exposes their private fields to the Inspector, and
 * read/write properties expose them to code. Nothing here validates, normalizes or samples the
 * values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class BattingInputContext : ScriptableObject
    {
        [SerializeField] private List<BattingInputProbability> _battingInputProbabilities;

        [Serializable]
        public class BattingInputProbability
        {
            [SerializeField] private HitQuality _hitQuality;
            [SerializeField] private List<HitTypeBonusProbabilityPair> _hitTypeBonusProbabilityPairs;

            public HitQuality HitQuality
            {
                get { return _hitQuality; }
                set { _hitQuality = value; }
            }

            public List<HitTypeBonusProbabilityPair> HitTypeBonusProbabilityPairs
            {
                get { return _hitTypeBonusProbabilityPairs; }
                set { _hitTypeBonusProbabilityPairs = value; }
            }
        }

        [Serializable]
        public class HitTypeBonusProbabilityPair
        {
            [SerializeField] private eHitType _hitType;
            /// <summary>
            /// Stored exactly as entered. No range or sum check is made here, so any weighting or
            /// normalization across a quality's pairs is left to the code that reads the list.
            /// </summary>
            [SerializeField] private float _hitTypeProbability;

            public eHitType HitType
            {
                get { return _hitType; }
                set { _hitType = value; }
            }

            public float HitTypeProbability
            {
                get { return _hitTypeProbability; }
                set { _hitTypeProbability = value; }
            }
        }

        public List<BattingInputProbability> BattingInputProbabilities
        {
            get { return _battingInputProbabilities; }
            set { _battingInputProbabilities = value; }
        }
    }
}
