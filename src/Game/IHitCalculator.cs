/*
 * Declares a hit calculation built from quality, type and launch velocity. GetHitVelocity takes
 * the computed quality and type as inputs, so those two must be obtained first, and it returns its
 * angles through out parameters.
 */
using UnityEngine;

namespace Game
{
    public interface IHitCalculator
    {
        eHitType GetHitType(BattingStats battingStats, HitQuality hitQuality, Runner runner);
        HitQuality GetHitQuality(Baseball ball, Runner runner, Vector2 swingVector, Vector2 contactPoint, Vector2 batBegin, Vector2 batEnd);
        Vector3 GetHitVelocity(Baseball ball, Runner runner, Vector2 batBegin, Vector2 batEnd, HitQuality hitQuality, eHitType hitType, HitDirection aimedDirection, out float horizontalAngel, out float verticalAngle, BatHitInfo info);
    }
}
