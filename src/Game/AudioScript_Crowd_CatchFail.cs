/*
 * Binds the failed-catch crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_CatchFail : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_CatchFail()
        {
            _audioIDPositive = "sfx_crowd_catchfail_positive";
            _audioIDNegative = "sfx_crowd_catchfail_negative";
        }
    }
}
