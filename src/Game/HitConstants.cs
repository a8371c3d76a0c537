using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Tuning asset for batted balls: the bunt and swing settings, and per hit type the contact
    /// quality modifiers of its probability.
    /// </summary>
    public class HitConstants : ScriptableObject
    {
        public BuntConstants BuntConstants { get { return _buntConstants; } }
        public SwingConstants SwingConstants { get { return _swingConstants; } }

        /// <summary>
        /// Indexed by the hit type value (slow grounder to bunt).
        /// </summary>
        public HitTypeConstants GetHitTypeConstants(eHitType hitType)
        {
            return _hitTypeConstants[(int)hitType];
        }

        /* private attributes */
        [SerializeField] private BuntConstants _buntConstants = new BuntConstants();
        [SerializeField] private SwingConstants _swingConstants = new SwingConstants();
        [SerializeField] private HitTypeConstants[] _hitTypeConstants =
        {
            new HitTypeConstants(new List<HitRange>(), 0.0f),
            new HitTypeConstants(new List<HitRange>(), 0.0f),
            new HitTypeConstants(new List<HitRange>(), 0.0f),
            new HitTypeConstants(new List<HitRange>(), 0.0f),
            new HitTypeConstants(new List<HitRange>(), 0.0f),
            new HitTypeConstants(new List<HitRange>(), 0.0f)
        };
    }
}
