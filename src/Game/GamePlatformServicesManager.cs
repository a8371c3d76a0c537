namespace Game
{
    /// <summary>
    /// The platform's sign-in service. None is available here: nobody is logged in or
    /// authenticated.
    /// </summary>
    public class GamePlatformServicesManager : ManagerSingleton<GamePlatformServicesManager>
    {
        public bool IsLogged
        {
            get { return false; }
        }

        public bool IsPlayerAuthenticated
        {
            get { return false; }
        }
    }
}
