/// <summary>
/// None is 0, so a default-initialized field leaves both counts unchanged.
/// </summary>
public enum eStrikeCountChange
{
    None,   //!< Neither change the strike or ball count
    Strike, //<! Incremete the strike count
    Ball    //!< Increment the ball count
};
