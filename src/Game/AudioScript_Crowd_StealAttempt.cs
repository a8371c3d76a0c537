/*
 * Binds the steal-attempt crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_StealAttempt : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_StealAttempt()
        {
            _audioIDPositive = "sfx_crowd_stealattempt_positive";
            _audioIDNegative = "sfx_crowd_stealattempt_negative";
        }
    }
}
