/*
 * String constants naming the layers used across the game, kept in one place so callers share one
 * spelling. Because they are const, the values are compiled into each caller, so changing one
 * means rebuilding the code that uses it.
 */
using UnityEngine;

namespace Game
{
    public class Layers
    {
        public const string kDefault = "Default";
        public const string kFence = "Fence";
        public const string kUI = "UI";
        public const string kStrikeZone = "StrikeZone";
        public const string kBaseball = "Baseball";
        public const string kAvoidPitch = "AvoidPitch";
        public const string kHitByPitch = "HitByPitch";
        public const string kFielder = "Fielder";
        public const string kBakedLight = "BakedLight";
        public const string kPlayer = "Player";
        /// <summary>
        /// The value does not follow the constant's name, so search code and scenes for
        /// "UITeamSelectLeftLogo".
        /// </summary>
        public const string kUI3D = "UITeamSelectLeftLogo";
        public const string kRenderedMainCamera = "RenderedMainCamera";
        public const string kRenderedFirstBaseCamera = "RenderedFirstBaseCamera";
        public const string kRenderedThirdBaseCamera = "RenderedThirdBaseCamera";
        /// <summary>
        /// Each BakedLight_ value joins "BakedLight_" with one of the three rendered-camera layer
        /// names above.
        /// </summary>
        public const string kBakedLight_RenderedMainCamera = "BakedLight_RenderedMainCamera";
        public const string kBakedLight_RenderedFirstBaseCamera = "BakedLight_RenderedFirstBaseCamera";
        public const string kBakedLight_RenderedThirdBaseCamera = "BakedLight_RenderedThirdBaseCamera";
    }
}
