namespace Game
{
    /// <summary>
    /// Every player of one roster type (original or current), by id.
    /// </summary>
    public class RBIPlayerList : PlayerListStats
    {
        public void AddPlayer(PlayerData player)
        {
            _players[player.Id] = player;
        }
    }
}
