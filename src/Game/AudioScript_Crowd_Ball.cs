/*
 * Binds the ball crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_Ball : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_Ball()
        {
            _audioIDPositive = "sfx_crowd_ball_positive";
            _audioIDNegative = "sfx_crowd_ball_negative";
        }
    }
}
