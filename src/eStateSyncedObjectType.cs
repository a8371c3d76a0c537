/// <summary>
/// Seven state-synced object kinds, with BallGameModel at 0.
/// </summary>
public enum eStateSyncedObjectType
{
    BallGameModel,
    Camera,
    Baseball,
    Fielder,
    Runner,
    Umpire,
    Input
}
