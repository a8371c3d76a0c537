/*
 * Unlock data for content; AlwaysUnlocked is set at construction and cannot change afterwards.
 */
namespace GameFramework
{
    public class BaseUnlockableContentInfo
    {
        public BaseUnlockableContentInfo(bool alwaysUnlocked)
        {
            AlwaysUnlocked = alwaysUnlocked;
        }

        public bool AlwaysUnlocked { get; private set; }
    }
}
