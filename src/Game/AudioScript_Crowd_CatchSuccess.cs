/*
 * Binds the successful-catch crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_CatchSuccess : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_CatchSuccess()
        {
            _audioIDPositive = "sfx_crowd_catchsuccess_positive";
            _audioIDNegative = "sfx_crowd_catchsuccess_negative";
        }
    }
}
