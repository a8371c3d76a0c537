/*
 * Fielder throw sound effect, keeping the default intensity range of 0 to 1.
 */
namespace Game
{
    public class AudioScript_Gameplay_FielderThrow : AudioScriptSoundBase
    {
        public AudioScript_Gameplay_FielderThrow()
        {
            _audioID = "sfx_gameplay_fielderthrow";
        }
    }
}
