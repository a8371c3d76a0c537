/*
 * Binds the pickoff-attempt crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_PickoffAttempt : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_PickoffAttempt()
        {
            _audioIDPositive = "sfx_crowd_pickoffattempt_positive";
            _audioIDNegative = "sfx_crowd_pickoffattempt_negative";
        }
    }
}
