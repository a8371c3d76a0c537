// The start's part of the achievements: what the Bootstrap scene holds for them, the platform's
// Achievement object with its achievement list (Resources/Achievement/Achievements.xml) and
// GlobalData's count of achievements, the number of entries in that list.
using System.IO;
using System.Xml.Serialization;
using Game;
using UnityEngine;

public static class AchievementScenes
{
    /// <summary>
    /// Sets up the Bootstrap scene's achievement data; GlobalData must already be in the scene,
    /// and the session must not have made its users yet (their progress has a slot per achievement).
    /// </summary>
    public static void Bootstrap()
    {
        TextAsset file = Resources.Load<TextAsset>("Achievement/Achievements");
        Achievement achievement = new GameObject("Achievement").AddComponent<Achievement>();
        UnityEngine.Object.DontDestroyOnLoad(achievement.gameObject);
        Scene.Set(achievement, "_achievementFile", file);
        XmlSerializer serializer = new XmlSerializer(typeof(AchievementData.SerializedAchievements));
        var list = (AchievementData.SerializedAchievements)serializer.Deserialize(new StringReader(file.text));
        Scene.Set(ManagerSingleton<GlobalData>.Instance, "_achievementsNumber", list._achievements.Count);
    }
}
