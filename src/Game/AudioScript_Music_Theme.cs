/*
 * Sets the theme track ID used by the base Play and Stop.
 */
namespace Game
{
    public class AudioScript_Music_Theme : AudioScriptMusicBase
    {
        public AudioScript_Music_Theme()
        {
            _audioID = "mus_theme";
        }
    }
}
