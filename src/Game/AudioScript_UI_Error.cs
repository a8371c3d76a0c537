/*
 * Sets the error base ID; each non-generic event appends its own suffix.
 */
namespace Game
{
    public class AudioScript_UI_Error : AudioScriptUIBase
    {
        public AudioScript_UI_Error()
        {
            _audioID = "ui_error";
        }
    }
}
