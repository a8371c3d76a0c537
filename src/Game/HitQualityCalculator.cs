using UnityEngine;

namespace Game
{
    /// <summary>
    /// Holds the hit tuning (HitConstants) the batting code reads when it rates a hit.
    /// </summary>
    public class HitQualityCalculator : ManagerSingleton<HitQualityCalculator>
    {
        [SerializeField]
        private HitConstants _hitConstants;

        public HitConstants HitConstants
        {
            get { return _hitConstants; }
        }
    }
}
