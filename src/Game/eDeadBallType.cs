/*
 * Dead ball kinds: None at -1, then Foul at 0 to HitByPitch at 3.
 */
using UnityEngine;

namespace Game
{
    public enum eDeadBallType
    {
        None = -1,
        Foul,
        HomeRun,
        GroundRuleDouble,
        HitByPitch
    }
}
