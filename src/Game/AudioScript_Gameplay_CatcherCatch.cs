/*
 * Catcher catch sound effect, keeping the default intensity range of 0 to 1.
 */
namespace Game
{
    public class AudioScript_Gameplay_CatcherCatch : AudioScriptSoundBase
    {
        public AudioScript_Gameplay_CatcherCatch()
        {
            _audioID = "sfx_gameplay_catchercatch";
        }
    }
}
