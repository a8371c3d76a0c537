/*
 * Binds the game-start crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_StartGame : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_StartGame()
        {
            _audioIDPositive = "sfx_crowd_startgame_positive";
            _audioIDNegative = "sfx_crowd_startgame_negative";
        }
    }
}
