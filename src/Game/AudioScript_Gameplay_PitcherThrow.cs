/*
 * Pitcher throw sound effect, keeping the default intensity range of 0 to 1.
 */
namespace Game
{
    public class AudioScript_Gameplay_PitcherThrow : AudioScriptSoundBase
    {
        public AudioScript_Gameplay_PitcherThrow()
        {
            _audioID = "sfx_gameplay_pitcherthrow";
        }
    }
}
