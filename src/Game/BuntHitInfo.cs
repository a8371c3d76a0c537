/*
 * Extends the hit record with the direction the batter aimed. The bunt calculator stores that
 * direction here.
 */
namespace Game
{
    public class BuntHitInfo : BatHitInfo
    {
        #region Public properties - Debug

        [GameFramework.debug.DebugMenuInspect("No name", "No Category")]
        public HitDirection HorizontalAiming
        {
            get;
            set;
        }

        #endregion
    }
}
