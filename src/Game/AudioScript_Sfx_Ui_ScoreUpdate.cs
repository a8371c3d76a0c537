/*
 * Score update played as a plain sound effect, without per-event variants.
 */
namespace Game
{
    public class AudioScript_Sfx_Ui_ScoreUpdate : AudioScriptSoundBase
    {
        public AudioScript_Sfx_Ui_ScoreUpdate()
        {
            _audioID = "sfx_ui_scoreupdate";
        }
    }
}
