/*
 * Serializable pair of a stamina percentage and an attribute penalty, editable in the Unity
 * inspector wherever a containing asset or component holds one.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class StaminaThreshold
    {
        [SerializeField] private float _staminaPercentOfMax;
        [SerializeField] private float _attributePenalty;
        
        public float StaminaPercentOfMax { get { return _staminaPercentOfMax; } set { _staminaPercentOfMax = value; } }
        public float AttributePenalty { get { return _attributePenalty; } set { _attributePenalty = value; } }
    }
}
