/// <summary>
/// Trajectory kinds: Point 0, DynamicBallistic 1, Ballistic 2, Rolling 3.
/// </summary>
public enum eTrajectoryType
{
    Point,
    DynamicBallistic,
    Ballistic,
    Rolling
}
