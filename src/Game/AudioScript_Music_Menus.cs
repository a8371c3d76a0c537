/*
 * Sets the menus track ID used by the base Play and Stop.
 */
namespace Game
{
    public class AudioScript_Music_Menus : AudioScriptMusicBase
    {
        public AudioScript_Music_Menus()
        {
            _audioID = "mus_menus";
        }
    }
}
