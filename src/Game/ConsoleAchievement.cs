/*
 * Holds one int per achievement in an array sized from GlobalData.AchievementsNumber, and saves it
 * through ISerializable under the keys "a0", "a1" and so on, one per slot.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;

namespace Game
{
    [Serializable]
    public class ConsoleAchievement : ISerializable
    {
        private const string _kConsoleAchievementKey = "a";

        private int[] _achievements = new int[ManagerSingleton<GlobalData>.Instance.AchievementsNumber];
        public int[] Achievements
        {
            get
            {
                return _achievements;
            }
        }
        public ConsoleAchievement()
        {
        }

        public ConsoleAchievement(SerializationInfo info, StreamingContext context)
        {
            // The field initializer has already allocated the array when this loop runs, so each
            // slot is filled in place. A missing key makes GetInt32 throw.
            for (int i = 0; i < ManagerSingleton<GlobalData>.Instance.AchievementsNumber; ++i)
            {
                _achievements[i] = info.GetInt32(_kConsoleAchievementKey + i);
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            for (int i = 0; i < ManagerSingleton<GlobalData>.Instance.AchievementsNumber; ++i)
            {
                info.AddValue(_kConsoleAchievementKey + i, _achievements[i]);
            }
        }

    }
}
