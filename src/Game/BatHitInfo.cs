/*
 * Holds the result of one batted ball: hit type, quality, vertical and horizontal launch angles,
 * and speed off the bat. Each property is exposed to the debug menu inspector. The bunt calculator
 * fills the angles in degrees and the speed in metres per second.
 */
namespace Game
{
    public class BatHitInfo
    {
        #region Public properties - Debug

        [GameFramework.debug.DebugMenuInspect("No name", "No Category")]
        public eHitType HitType
        {
            get;
            set;
        }

        [GameFramework.debug.DebugMenuInspect("No name", "No Category")]
        public HitQuality HitQuality
        {
            get;
            set;
        }

        [GameFramework.debug.DebugMenuInspect("No name", "No Category")]
        public float VerticalLaunchAngle
        {
            get;
            set;
        }

        [GameFramework.debug.DebugMenuInspect("No name", "No Category")]
        public float HorizontalLaunchAngle
        {
            get;
            set;
        }

        /// <summary>
        /// The bunt calculator stores this after converting from miles per hour, so the value is in
        /// metres per second.
        /// </summary>
        [GameFramework.debug.DebugMenuInspect("No name", "No Category")]
        public float SpeedOffBat
        {
            get;
            set;
        }

        #endregion
    }
}
