/*
 * Sets the highlight base ID; each non-generic event appends its own suffix.
 */
namespace Game
{
    public class AudioScript_UI_Highlight : AudioScriptUIBase
    {
        public AudioScript_UI_Highlight()
        {
            _audioID = "ui_highlight";
        }
    }
}
