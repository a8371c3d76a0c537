/// <summary>
/// RPC senders, counted per type by RPCManager (7 values).
/// </summary>
public enum eRPCType
{
    Animation,
    Audio,
    BallGameModel,
    Baseball,
    Camera,
    Character,
    MultiplayerManager
}
