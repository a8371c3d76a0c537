using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A prefab that differs by platform and is loaded from the resources when needed; a platform
    /// without a path has no object.
    /// </summary>
    [Serializable]
    public class PlatformDependentStreamedGameObject
    {
        /// <summary>
        /// The resource path of one platform's prefab.
        /// </summary>
        [Serializable]
        public class PlatformPath
        {
            public ePlatforms Platform;
            public string ResourcePath;
        }

        [SerializeField]
        private PlatformPath[] _paths = null;

        public GameObject Load()
        {
            if (_paths == null)
            {
                return null;
            }

            ePlatforms platform = Application.platform.GetRbiPlatform();
            foreach (PlatformPath entry in _paths)
            {
                if (entry.Platform == platform && !string.IsNullOrEmpty(entry.ResourcePath))
                {
                    return Resources.Load<GameObject>(entry.ResourcePath);
                }
            }
            return null;
        }

        public static implicit operator GameObject(PlatformDependentStreamedGameObject streamedObject)
        {
            return streamedObject != null ? streamedObject.Load() : null;
        }
    }
}
