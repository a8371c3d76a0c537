using UnityEngine;

namespace Game
{
    /// <summary>
    /// Throwing limits per field position, part of the game manager's data. Infielders throw hard
    /// over short distances, outfielders a little harder and much farther.
    /// </summary>
    public class PositionStatsList : MonoBehaviour
    {
        [SerializeField]
        private PositionStats[] _positionStats = new PositionStats[]
        {
            new PositionStats(eDefensePosition.ke_Pitcher, 36f, 45f),
            new PositionStats(eDefensePosition.ke_Catcher, 36f, 45f),
            new PositionStats(eDefensePosition.ke_FirstBase, 35f, 45f),
            new PositionStats(eDefensePosition.ke_SecondBase, 36f, 50f),
            new PositionStats(eDefensePosition.ke_ThirdBase, 38f, 55f),
            new PositionStats(eDefensePosition.ke_Shortstop, 38f, 55f),
            new PositionStats(eDefensePosition.ke_LeftField, 39f, 85f),
            new PositionStats(eDefensePosition.ke_CenterField, 40f, 95f),
            new PositionStats(eDefensePosition.ke_RightField, 41f, 95f),
        };

        /// <summary>
        /// The entry of the position; null if the list has none for it.
        /// </summary>
        public PositionStats GetPositionStats(eDefensePosition position)
        {
            for (int i = 0; i < _positionStats.Length; ++i)
            {
                if (_positionStats[i].Position == position)
                {
                    return _positionStats[i];
                }
            }
            return null;
        }
    }
}
