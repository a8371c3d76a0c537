/*
 * Sets the back base ID; each non-generic event appends its own suffix.
 */
namespace Game
{
    public class AudioScript_UI_Back : AudioScriptUIBase
    {
        public AudioScript_UI_Back()
        {
            _audioID = "ui_back";
        }
    }
}
