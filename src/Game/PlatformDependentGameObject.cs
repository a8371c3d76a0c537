using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A prefab that differs by platform.
    /// </summary>
    [Serializable]
    public class PlatformDependentGameObject : PlatformDependentObject<GameObject>
    {
    }
}
