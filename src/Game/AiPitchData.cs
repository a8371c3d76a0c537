/*
 * Builds an AI pitch by copying an existing PitchData and adding a target point on the strike
 * zone's front edge plus a sideways pitcher offset along the rubber. The constructor computes the
 * target first, then derives the offset from it and the pitch's curve type, because the offset
 * depends on where the target lies. GetZoneLimits supplies the horizontal band the target is drawn
 * from, and both computations read tuning values from the BallGameModel and PitchCalculator
 * singletons. When the model's AlwaysPitchStraight flag is set, both values are overwritten
 * afterward with the zone center and zero.
 */
using System;
using UnityEngine;
using GameFramework;

namespace Game
{
    [Serializable]
    //----------------------------------------------------------------------------------------------
    public class AiPitchData : PitchData
    {
        /// <summary>
        /// Point in the horizontal XZ plane, taken from world X and Z.
        /// </summary>
        public Vector2 PitchTarget { get; private set; }
        /// <summary>
        /// Pitcher position along the rubber, scaled by PitcherMaxMoveDistance.
        /// </summary>
        public float PitcherTargetOffset { get; private set; }

        public AiPitchData (PitchData pitch, eAiPitchType pitchType, bool inStrikeZone, eHandedness pitcherHandedness, eZoneDifficulty zoneDifficulty, ePitchSide side)
            : base (pitch)
        {
            PitchTarget = ComputePitchTarget (pitchType, inStrikeZone, pitcherHandedness, zoneDifficulty, side);
            PitcherTargetOffset = ComputePitcherOffset (PitchTarget, pitchType.GetCurveType (), pitcherHandedness);
            // This override runs after both computations, so their random draws are still consumed
            // even when the results are discarded.
            if (ManagerSingleton<BallGameModel>.Instance.AlwaysPitchStraight) {
                BoxCollider strikeZone = ManagerSingleton<BallGameModel>.Instance.StrikeZoneCollider;
                PitchTarget = strikeZone.transform.position.ToVector2XZ ();
                PitcherTargetOffset = 0;
            }
        }
        //------------------------------------------
        // Returns the 2 limits of the zone that defines inside or outside the strike zone.
        public static float[] GetZoneLimits (float strikeZoneHalfWidth, bool inStrikeZone, eZoneDifficulty zoneDifficulty)
        {
            // The band is measured outward from the zone center, widened by the batting view
            // radius so it counts as in-zone.
            float battingViewRadius = ManagerSingleton<BallGameModel>.Instance.Baseball.BattingViewRadius;
            float zoneLimitMaxX = strikeZoneHalfWidth + battingViewRadius;

            float[] zoneLimits = new float[2];

            // Example: half width 0.2 and radius 0.05 give max 0.25, so an in-zone easy pitch with
            // hard width 0.1 draws from [0.15, 0.25].
            if (inStrikeZone)
            {
                if (zoneDifficulty == eZoneDifficulty.Hard)
                {
                    zoneLimits [ 0 ] = 0;
                    zoneLimits [ 1 ] = zoneLimitMaxX - ManagerSingleton<BallGameModel>.Instance.AiPitcherConstants.PitchTargetInZoneHardZoneWidth;
                }
                else
                {
                    zoneLimits [ 0 ] = zoneLimitMaxX - ManagerSingleton<BallGameModel>.Instance.AiPitcherConstants.PitchTargetInZoneHardZoneWidth;
                    zoneLimits [ 1 ] = zoneLimitMaxX;
                }
            }
            else
            {
                // Out-of-zone bands start at or beyond the widened edge, so they never overlap an
                // in-zone band.
                if (zoneDifficulty == eZoneDifficulty.Hard)
                {
                    zoneLimits [ 0 ] = zoneLimitMaxX + ManagerSingleton<BallGameModel>.Instance.AiPitcherConstants.PitchTargetOutZoneHardZoneWidth;
                    zoneLimits [ 1 ] = zoneLimits [ 0 ] + ManagerSingleton<BallGameModel>.Instance.AiPitcherConstants.PitchTargetOutZoneEasyZoneWidth;
                }
                else
                {
                    zoneLimits [ 0 ] = zoneLimitMaxX;
                    zoneLimits [ 1 ] = zoneLimitMaxX + ManagerSingleton<BallGameModel>.Instance.AiPitcherConstants.PitchTargetOutZoneHardZoneWidth;
                }
            }
            return zoneLimits;
        }

        //--------------------------------------------------------------------------------------
        private Vector2 ComputePitchTarget (eAiPitchType pitchType, bool inStrikeZone, eHandedness pitcherHandedness, eZoneDifficulty zoneDifficulty, ePitchSide pitchSide)
        {
            eCurveType curveType = pitchType.GetCurveType ();
            BoxCollider zoneCollider = ManagerSingleton<BallGameModel>.Instance.StrikeZoneCollider;
            // Center of the collider's front face, reached by moving half the box depth along its
            // forward axis.
            Vector2 zoneFrontCenter = zoneCollider.transform.position.ToVector2XZ () + zoneCollider.transform.forward.ToVector2XZ() * zoneCollider.size.z * 0.5f;
            Vector2 zoneDirection = zoneCollider.transform.right.ToVector2XZ ();
            float zoneHalfWidth = zoneCollider.size.x * 0.5f;
            // Offsets go toward the collider's right by default; the two listed side and
            // handedness pairs flip them to the left.
            int zoneOffsetDir = 1;
            bool highPitch = UnityEngine.Random.value <= 0.5f ? true : false;
            float[] zoneLimits = GetZoneLimits (zoneHalfWidth, inStrikeZone, zoneDifficulty);

            if ((pitchSide == ePitchSide.Opposite && pitcherHandedness == eHandedness.Right) || (pitchSide == ePitchSide.Glove && pitcherHandedness == eHandedness.Left))
            {
                zoneOffsetDir = -1;
            }
            
            // Only the sideways position is randomized, and its distance from center always falls
            // within the zone band.
            float horizontalOffset = UnityEngine.Random.Range (zoneLimits [ 0 ], zoneLimits [ 1 ]);
            Vector2 pitchTarget = zoneFrontCenter + zoneDirection * zoneOffsetDir * horizontalOffset;
            return pitchTarget;
        }

        // returns a distance away from the target that will allow the ball to reach its curve point
        private float ComputePitcherOffset (Vector2 target, eCurveType curveType, eHandedness pitcherHandedness)
        {
            // Target position as a rubber ratio, where -1 and 1 mark the ends of the pitcher's
            // movement.
            float targetRPos = BallController.GetBestRubberRatioForTarget (target);
            float minCurveDistance = curveType.GetMinCurveDistance ();
            float autoAimWidth = ManagerSingleton<PitchCalculator>.Instance.PitchConstants.PitcherAutoAimWidthInches * ConversionUtils.kInchToMeter;
            float maxPitcherMovementWidth = ManagerSingleton<BallGameModel>.Instance.FielderConstants.PitcherMaxMoveDistance * 2f;
            // Converts the curve's minimum distance into the same ratio units. For example, 0.1 /
            // 0.5 * 2 = 0.4.
            float minPitcherMovementDistance = minCurveDistance / autoAimWidth * maxPitcherMovementWidth;

            float rMin;
            float rMax;
            // A straight pitch stands exactly at the target ratio. Curving pitches move at least
            // minPitcherMovementDistance to one side, clamped to the rubber.
            if (curveType == eCurveType.None) {
                rMin = rMax = targetRPos;
            } else if ((curveType == eCurveType.GloveSideLight || curveType == eCurveType.GloveSideHeavy) && pitcherHandedness == eHandedness.Right
                    || curveType == eCurveType.ThrowingSide && pitcherHandedness == eHandedness.Left) {
                // Example: target 0.3 and a distance of 0.4 give the range [-1, -0.1].
                rMin = -1f;
                rMax = Mathf.Max(-1f, targetRPos - minPitcherMovementDistance);
            } else {
                // Example: target 0.3 and a distance of 0.4 give the range [0.7, 1].
                rMin = Mathf.Min(1f, targetRPos + minPitcherMovementDistance);
                rMax = 1f;
            }

            float actualRPos = UnityEngine.Random.Range(rMin, rMax);
            // Converts the ratio back to a distance, where ±1 equals the full
            // PitcherMaxMoveDistance.
            return actualRPos * ManagerSingleton<BallGameModel>.Instance.FielderConstants.PitcherMaxMoveDistance;
        }
    }
}
