namespace GameFramework
{
    /// <summary>
    /// Who drives a user. Values from UnityInputDevice1 up to LocalUserCount are the local input
    /// slots; LocalUserCount is also the remote player of a network game (Network_Client).
    /// </summary>
    public enum Device
    {
        Invalid = -1,
        UnityInputDevice1 = 0,
        LocalUserCount = 4,
        Network_Client = LocalUserCount,
        Ai = 5,
    }
}
