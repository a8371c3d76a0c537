/// <summary>
/// A plain class of which one instance is created on first use, through its constructor even when
/// that constructor is private.
/// </summary>
public class Singleton<T> where T : class
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)System.Activator.CreateInstance(typeof(T), true);
            }
            return _instance;
        }
    }

    public static bool IsValid()
    {
        return _instance != null;
    }
}
