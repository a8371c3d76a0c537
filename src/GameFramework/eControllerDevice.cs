namespace GameFramework
{
    /// <summary>
    /// Device numbers given to controllers; ke_NetworkObserver is the device of the player
    /// driven from the other side of a network game.
    /// </summary>
    public enum eControllerDevice
    {
        ke_NetworkObserver = Device.Network_Client,
    }
}
