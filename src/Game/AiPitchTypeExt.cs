/*
 * Classifies AI pitch types by how they curve and how fast they travel, and turns each curve class
 * into distance limits. The limits are read on every call from the AI pitcher constants of the
 * current BallGameModel singleton, so they follow whatever constants that model holds.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace Game
{
public static class AiPitchTypeExt {

    /// <summary>
    /// Cutter and Curveball share the light glove-side class, and Slider alone is heavy glove-side.
    /// Any type not listed, such as Count, falls through to None, meaning no curve.
    /// </summary>
    public static eCurveType GetCurveType(this eAiPitchType pitchType) {
        switch (pitchType) {
            case eAiPitchType.FourSeamFastBall:
            case eAiPitchType.Changeup:
            case eAiPitchType.Sinker:
            case eAiPitchType.SlowKnuckleball:
            case eAiPitchType.MediumKnuckleball:
            case eAiPitchType.Splitter:
                return eCurveType.None;
            case eAiPitchType.Cutter:
            case eAiPitchType.Curveball:
                return eCurveType.GloveSideLight;
            case eAiPitchType.Slider:
                return eCurveType.GloveSideHeavy;
            case eAiPitchType.TwoSeamFastBall:
                return eCurveType.ThrowingSide;
            default: return eCurveType.None;
        }
    }

    /// <summary>
    /// PitcherStrategy.PrePitch uses this category to ask the PitchCalculator for a random pitch.
    /// An unlisted type returns PitchSpeedType.None rather than throwing.
    /// </summary>
    public static PitchSpeedType GetSpeedType(this eAiPitchType pitchType) {
        switch (pitchType) {
            case eAiPitchType.FourSeamFastBall:
            case eAiPitchType.TwoSeamFastBall:
            case eAiPitchType.Cutter:
            case eAiPitchType.Sinker:
                return PitchSpeedType.Fast;
            case eAiPitchType.Changeup:
            case eAiPitchType.Slider:
            case eAiPitchType.MediumKnuckleball:
            case eAiPitchType.Splitter:
                return PitchSpeedType.Medium;
            case eAiPitchType.Curveball:
            case eAiPitchType.SlowKnuckleball:
                return PitchSpeedType.Slow;
            default: return PitchSpeedType.None;
        }
    }

    /// <summary>
    /// Gives how far outside the strike zone a pitch of this curve class may be aimed. An unknown
    /// class gives 0.
    /// </summary>
    public static float GetMaxOutsideStrikeZoneTargetDistance(this eCurveType curveType) {
        var aiPitcherConstants = ManagerSingleton<BallGameModel>.Instance.AiPitcherConstants;
        switch (curveType) {
            case eCurveType.None: return aiPitcherConstants.NoCurveOutsideZoneMaxDist;
            case eCurveType.ThrowingSide: return aiPitcherConstants.ThrowSideCurveOutsideZoneMaxDist;
            case eCurveType.GloveSideLight: return aiPitcherConstants.GloveSideLightCurveOutsideZoneMaxDist;
            case eCurveType.GloveSideHeavy: return aiPitcherConstants.GloveSideHeavyCurveOutsideZoneMaxDist;
            default: return 0;
        }
    }

    /// <summary>
    /// A straight pitch (None) has no minimum curve distance, so it returns 0 instead of reading a
    /// constant.
    /// </summary>
    public static float GetMinCurveDistance(this eCurveType curveType) {
        var aiPitcherConstants = ManagerSingleton<BallGameModel>.Instance.AiPitcherConstants;
        switch (curveType) {
            case eCurveType.None: return 0;
            case eCurveType.ThrowingSide: return aiPitcherConstants.ThrowSideCurveMinCurveDist;
            case eCurveType.GloveSideLight: return aiPitcherConstants.GloveSideLightCurveMinCurveDist;
            case eCurveType.GloveSideHeavy: return aiPitcherConstants.GloveSideHeavyCurveMinCurveDist;
            default: return 0;
        }
    }
    
}

}
