/*
 * Binds the caught-stealing crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_CaughtStealing : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_CaughtStealing()
        {
            _audioIDPositive = "sfx_crowd_caughtstealing_positive";
            _audioIDNegative = "sfx_crowd_caughtstealing_negative";
        }
    }
}
