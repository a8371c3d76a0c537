using UnityEngine;

/// <summary>
/// A MonoBehaviour of which one instance lives at a time. Instance finds the one in the scene, or
/// creates it on a new GameObject named after T that survives level loads.
/// </summary>
public class ManagerSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                T found = (T)FindObjectOfType(typeof(T));
                if (found != null)
                {
                    _instance = found;
                }
                else
                {
                    // Awake runs inside AddComponent and registers the new instance.
                    GameObject go = new GameObject(typeof(T).Name);
                    T created = go.AddComponent<T>();
                    if (_instance == null)
                    {
                        _instance = created;
                    }
                    DontDestroyOnLoad(go);
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// True while an instance is registered and not destroyed; never creates one.
    /// </summary>
    public static bool IsValid()
    {
        return _instance != null;
    }

    /// <summary>
    /// The first instance registers itself and runs Init; any later one destroys itself.
    /// </summary>
    protected virtual void Awake()
    {
        if (_instance == null || _instance == this)
        {
            _instance = (T)(MonoBehaviour)this;
            Init();
        }
        else
        {
            Destroy(this);
        }
    }

    protected virtual void Init()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnDestroy()
    {
        DoDestroy();
    }

    /// <summary>
    /// Unregisters this instance, so the next Instance call finds or creates another.
    /// </summary>
    protected virtual void DoDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
