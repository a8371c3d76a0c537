/*
 * Sets the achievement base ID; each non-generic event appends its own suffix.
 */
namespace Game
{
    public class AudioScript_UI_AchievementReached : AudioScriptUIBase
    {
        public AudioScript_UI_AchievementReached()
        {
            _audioID = "ui_achievementreached";
        }
    }
}
