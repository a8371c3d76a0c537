using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Players looked up by id.
    /// </summary>
    public class PlayerListStats
    {
        protected Dictionary<int, PlayerData> _players = new Dictionary<int, PlayerData>();

        /// <summary>
        /// Throws KeyNotFoundException for an id the list does not hold.
        /// </summary>
        public PlayerData GetPlayer(int playerId)
        {
            return _players[playerId];
        }
    }
}
