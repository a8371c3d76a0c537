using UnityEngine;

namespace Game
{
    /// <summary>
    /// The platform's achievement service. No platform service is available here, so an award
    /// request is only logged; the achievement list itself (AchievementFile, XML) is game data
    /// set by the boot scene.
    /// </summary>
    public class Achievement : ManagerSingleton<Achievement>
    {
        [SerializeField]
        private TextAsset _achievementFile;

        public TextAsset AchievementFile
        {
            get { return _achievementFile; }
        }

        public void StartAwardAchievement(int achievementIndex)
        {
            Debug.Log("Achievement " + achievementIndex + " reached; no platform achievement service is available");
        }
    }
}
