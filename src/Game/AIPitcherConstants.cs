/*
 * Read-only properties hand back the serialized fields exactly as they are set on the asset, with
 * no clamping or checks. The distances and pauses have no other logic here and are simply read by
 * the pitcher code.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Tuning asset for the AI pitcher: the widths (metres) of the hard and easy target bands
    /// inside and outside the strike zone, how far outside the zone each curve may aim and the
    /// least lateral room it needs, and the pauses (seconds) before moving and pitching.
    /// </summary>
    public class AIPitcherConstants : ScriptableObject
    {
        /// <summary>
        /// Off by default. The normal-distribution flag below defaults to on.
        /// </summary>
        public bool AlwaysAimAtStrikeZone { get { return _alwaysAimAtStrikeZone; } }
        public bool UseNormalDistributedHardinessPitchZone { get { return _useNormalDistributedHardinessPitchZone; } }
        public float WaitTimeBeforeMove { get { return _waitTimeBeforeMove; } }
        public float WaitTimeBeforePitch { get { return _waitTimeBeforePitch; } }

        public float PitchTargetInZoneHardZoneWidth { get { return _pitchTargetInZoneHardZoneWidth; } }
        public float PitchTargetOutZoneHardZoneWidth { get { return _pitchTargetOutZoneHardZoneWidth; } }
        public float PitchTargetOutZoneEasyZoneWidth { get { return _pitchTargetOutZoneEasyZoneWidth; } }

        public float NoCurveOutsideZoneMaxDist { get { return _noCurveOutsideZoneMaxDist; } }
        public float ThrowSideCurveOutsideZoneMaxDist { get { return _throwSideCurveOutsideZoneMaxDist; } }
        public float GloveSideLightCurveOutsideZoneMaxDist { get { return _gloveSideLightCurveOutsideZoneMaxDist; } }
        public float GloveSideHeavyCurveOutsideZoneMaxDist { get { return _gloveSideHeavyCurveOutsideZoneMaxDist; } }

        public float ThrowSideCurveMinCurveDist { get { return _throwSideCurveMinCurveDist; } }
        public float GloveSideLightCurveMinCurveDist { get { return _gloveSideLightCurveMinCurveDist; } }
        public float GloveSideHeavyCurveMinCurveDist { get { return _gloveSideHeavyCurveMinCurveDist; } }

        /* private attributes */
        [SerializeField] private bool _alwaysAimAtStrikeZone = false;
        [SerializeField] private bool _useNormalDistributedHardinessPitchZone = true;
        /// <summary>
        /// The defaults give 0.5 s before moving and 1.0 s before pitching.
        /// </summary>
        [SerializeField] private float _waitTimeBeforeMove = 0.5f;
        [SerializeField] private float _waitTimeBeforePitch = 1.0f;

        /// <summary>
        /// Outside the zone, the easy band defaults wider (0.15) than the hard band (0.1). The
        /// inside hard band defaults to 0.08.
        /// </summary>
        [SerializeField] private float _pitchTargetInZoneHardZoneWidth = 0.08f;
        [SerializeField] private float _pitchTargetOutZoneHardZoneWidth = 0.1f;
        [SerializeField] private float _pitchTargetOutZoneEasyZoneWidth = 0.15f;

        /// <summary>
        /// The defaults grow with the curve: 0.25 with no curve, then 0.35 throw-side, 0.45 light
        /// glove-side and 0.6 heavy glove-side.
        /// </summary>
        [SerializeField] private float _noCurveOutsideZoneMaxDist = 0.25f;
        [SerializeField] private float _throwSideCurveOutsideZoneMaxDist = 0.35f;
        [SerializeField] private float _gloveSideLightCurveOutsideZoneMaxDist = 0.45f;
        [SerializeField] private float _gloveSideHeavyCurveOutsideZoneMaxDist = 0.6f;

        /// <summary>
        /// With the defaults, each curve's least room stays below its outside-zone limit: 0.1 &lt;
        /// 0.35, 0.2 &lt; 0.45 and 0.35 &lt; 0.6.
        /// </summary>
        [SerializeField] private float _throwSideCurveMinCurveDist = 0.1f;
        [SerializeField] private float _gloveSideLightCurveMinCurveDist = 0.2f;
        [SerializeField] private float _gloveSideHeavyCurveMinCurveDist = 0.35f;
    }
}
