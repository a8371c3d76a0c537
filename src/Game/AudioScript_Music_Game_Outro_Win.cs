/*
 * Sets the winning outro track ID used by the base Play and Stop.
 */
namespace Game
{
    public class AudioScript_Music_Game_Outro_Win : AudioScriptMusicBase
    {
        public AudioScript_Music_Game_Outro_Win()
        {
            _audioID = "mus_game_outro_win";
        }
    }
}
