/*
 * Sets the home-run track ID used by the base Play and Stop.
 */
namespace Game
{
    public class AudioScript_Music_Home_Run : AudioScriptMusicBase
    {
        public AudioScript_Music_Home_Run()
        {
            _audioID = "mus_home_run";
        }
    }
}
