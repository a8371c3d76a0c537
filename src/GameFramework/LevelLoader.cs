using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// Loads scenes by name and tells listeners, with the scene's name, when one has loaded.
    /// </summary>
    public class LevelLoader
    {
        public event System.Action<string> LevelLoadingFinished = delegate { };

        /// <summary>
        /// An additive load keeps the scenes already loaded; otherwise they are replaced.
        /// </summary>
        public AsyncOperation Load(string levelName, bool additive)
        {
            return additive ? Application.LoadLevelAdditiveAsync(levelName) : Application.LoadLevelAsync(levelName);
        }

        public void NotifyLevelLoaded(string levelName)
        {
            LevelLoadingFinished(levelName);
        }
    }
}
