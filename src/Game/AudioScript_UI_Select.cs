/*
 * Sets the select base ID; each non-generic event appends its own suffix.
 */
namespace Game
{
    public class AudioScript_UI_Select : AudioScriptUIBase
    {
        public AudioScript_UI_Select()
        {
            _audioID = "ui_select";
        }
    }
}
