using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// From RunsAllowed runs given up on, a pitcher's substitution chance is multiplied by
    /// ProbabilityMultiplier and his stamina limits by StaminaMultiplier.
    /// </summary>
    [Serializable]
    public class RunsAllowedThreshold
    {
        [SerializeField] private int _runsAllowed;
        [SerializeField] private float _probabilityMultiplier = 1f;
        [SerializeField] private float _staminaMultiplier = 1f;

        public int RunsAllowed { get { return _runsAllowed; } set { _runsAllowed = value; } }
        public float ProbabilityMultiplier { get { return _probabilityMultiplier; } set { _probabilityMultiplier = value; } }
        public float StaminaMultiplier { get { return _staminaMultiplier; } set { _staminaMultiplier = value; } }
    }
}
