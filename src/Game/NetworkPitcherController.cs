/*
 * Pitcher controller for network play; it always returns null pitch data and zero displacement per
 * frame, and its position setup comes from the base constructor.
 */
using UnityEngine;

namespace Game
{
    public class NetworkPitcherController : PitcherController
    {
        public NetworkPitcherController(Fielder pitcher) : base(pitcher)
        {
        }

        protected override PitchData CreatePitchData()
        {
            return null;
        }

        public override Vector2 CalculatePitcherDisplacement(float deltaTime)
        {
            return Vector2.zero;
        }
    }
}
