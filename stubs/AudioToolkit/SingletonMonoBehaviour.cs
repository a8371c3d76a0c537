// Stand-in for the ClockStone Audio Toolkit's SingletonMonoBehaviour<T>: the one instance of T, found
// in the scene or made on first use.
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)Object.FindObjectOfType(typeof(T));
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return _instance;
        }
    }

    public static bool DoesInstanceExist()
    {
        return _instance != null;
    }

    protected virtual void Awake()
    {
        if (_instance == null) _instance = this as T;
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this) _instance = null;
    }
}
