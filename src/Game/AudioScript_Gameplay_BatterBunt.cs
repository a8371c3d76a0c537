/*
 * Bunt sound effect, keeping the default intensity range of 0 to 1.
 */
namespace Game
{
    public class AudioScript_Gameplay_BatterBunt : AudioScriptSoundBase
    {
        public AudioScript_Gameplay_BatterBunt()
        {
            _audioID = "sfx_gameplay_batterbunt";
        }
    }
}
