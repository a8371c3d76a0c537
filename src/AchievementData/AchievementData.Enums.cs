//!Data structure that holds all achievement information.  DO NOT CHANGE!!
namespace AchievementData
{
    /// <summary>
    /// Count is 3, one past Spanish, so it equals the number of languages and can size per-language
    /// arrays.
    /// </summary>
    public enum Language
    {
        English,
        French,
        Spanish,
        Count
    }
    /// <summary>
    /// Each value is a distinct power of two, so modes can be OR'ed into one int without overlap;
    /// for example, Seasons | OnlineRanked is 5.
    /// </summary>
    public enum AchievementMode
    {
        Seasons = 1,
        StandAlonePostSeason = 2,
        OnlineRanked = 4,
        OnlineFriendly = 8,
        LocalMultiplayer = 16,
        Exhibition = 32
    }
    public enum AchievementSpanTime
    {
        Any ,
        Inning ,
        Game ,
        Season
    }
    public enum HitType
    {
        Single,
        Double,
        Triple,
        HR,
        /// <summary>
        /// Count is 4, the number of hit kinds declared before it.
        /// </summary>
        Count
    }
    public enum SecondPlayer
    {
        Any,
        Human,
        AIOrOnlineRanked
    }
    public enum AchievementType
    {
        RBI,
        HomeRun,
        HitByPitch,
        StrikeOut,
        GrandSlam,
        StealBase,
        PlayAGame,
        WinAllStarGame,
        WinWorldSeries,
        WalkOffHomeRun,
        PlayInAllStadiums,
        SweepPostSeason
    }
    public enum TrophyValue
    {
        Bronze,
        Silver,
        Gold,
        Platinum
    }
}
