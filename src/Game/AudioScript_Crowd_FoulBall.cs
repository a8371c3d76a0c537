/*
 * Binds the foul-ball crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_FoulBall : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_FoulBall()
        {
            _audioIDPositive = "sfx_crowd_foulball_positive";
            _audioIDNegative = "sfx_crowd_foulball_negative";
        }
    }
}
