/*
 * Sets the game intro track ID used by the base Play and Stop.
 */
namespace Game
{
    public class AudioScript_Music_Game_Intro : AudioScriptMusicBase
    {
        public AudioScript_Music_Game_Intro()
        {
            _audioID = "mus_game_intro";
        }
    }
}
