using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// An asset that differs by platform: each platform has its variants, and the object stands
    /// for the variant of the platform the game runs on (the first platform listed when the
    /// running one has none).
    /// </summary>
    [Serializable]
    public class PlatformDependentObject<T> where T : UnityEngine.Object
    {
        /// <summary>
        /// The variants of one platform.
        /// </summary>
        [Serializable]
        public class PlatformVariants
        {
            public ePlatforms Platform;
            public T[] Variants;
        }

        [SerializeField]
        private PlatformVariants[] _platforms = null;

        /// <summary>
        /// Which variant of the platform is used; the first one unless a subclass picks another.
        /// </summary>
        protected virtual int VariantIndex
        {
            get { return 0; }
        }

        public T Value
        {
            get
            {
                if (_platforms == null || _platforms.Length == 0)
                {
                    return null;
                }

                ePlatforms platform = Application.platform.GetRbiPlatform();
                PlatformVariants chosen = _platforms[0];
                foreach (PlatformVariants entry in _platforms)
                {
                    if (entry.Platform == platform)
                    {
                        chosen = entry;
                        break;
                    }
                }

                if (chosen.Variants == null || chosen.Variants.Length == 0)
                {
                    return null;
                }
                return chosen.Variants[Mathf.Clamp(VariantIndex, 0, chosen.Variants.Length - 1)];
            }
        }

        public static implicit operator T(PlatformDependentObject<T> platformObject)
        {
            return platformObject != null ? platformObject.Value : null;
        }
    }
}
