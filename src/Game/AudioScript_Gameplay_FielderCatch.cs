/*
 * Fielder catch sound effect, keeping the default intensity range of 0 to 1.
 */
namespace Game
{
    public class AudioScript_Gameplay_FielderCatch : AudioScriptSoundBase
    {
        public AudioScript_Gameplay_FielderCatch()
        {
            _audioID = "sfx_gameplay_fieldercatch";
        }
    }
}
