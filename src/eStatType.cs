/// <summary>
/// Values are implicit from 0, so reordering changes what a stored integer means.
/// </summary>
public enum eStatType
{
    Pitching, //!< pitching stats
    Batting,  //!< batting stats
    Natural   //!< natural stats (these stats are typically changed at design time using the DataBaker tools)
};
