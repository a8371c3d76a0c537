namespace Game
{
    /// <summary>
    /// Fixed identity of a club: the team it describes.
    /// </summary>
    public class TeamInfo_Static
    {
        public eTeam Id { get; set; }
    }
}
