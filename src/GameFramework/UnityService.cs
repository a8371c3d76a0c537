namespace GameFramework
{
    /// <summary>
    /// One shared instance of a service class, created on first use.
    /// </summary>
    public static class UnityService<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }
    }
}
