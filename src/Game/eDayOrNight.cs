namespace Game
{
    /// <summary>
    /// None leaves the choice to the schedule.
    /// </summary>
    public enum eDayOrNight
    {
        None = -1,
        Day,
        Night
    }
}
