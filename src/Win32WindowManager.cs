/*
 * Keeps a single persistent instance: Awake registers the first one and destroys any later
 * duplicate, and Instance falls back to a scene search if it is read before any Awake has run.
 */
using UnityEngine;

public class Win32WindowManager : MonoBehaviour {

    private static Win32WindowManager _instance;
    public static Win32WindowManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Win32WindowManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            // Keeps the registered instance alive across scene loads.
            DontDestroyOnLoad(this);
        }
        else
        {
            if (this != _instance)
                Destroy(this.gameObject);
        }
    }
}
