using System;
using UnityEngine;
using GameFramework;

[Serializable]
public class StreamedObject : ScriptableObject
{
    // This should form asset path from bundle to object itself
    // AssetBundle -> Bundle Root -> Path -> Object
    [SerializeField]
    public string AssetPath = string.Empty;

    /// <summary>
    /// Returns null until the bundle holding AssetPath has loaded.
    /// </summary>
    public UnityEngine.Object Object
    {
        get
        {
            return ManagerSingleton< ResourceStreamer >.Instance.GetAsset( AssetPath );
        }
    }
}
