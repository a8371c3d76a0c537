/*
 * UI error played as a plain sound effect, without per-event variants.
 */
namespace Game
{
    public class AudioScript_Sfx_Ui_Error : AudioScriptSoundBase
    {
        public AudioScript_Sfx_Ui_Error()
        {
            _audioID = "sfx_ui_error";
        }
    }
}
