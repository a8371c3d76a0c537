/*
 * Binds the failed-rundown crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_RundownFail : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_RundownFail()
        {
            _audioIDPositive = "sfx_crowd_rundownfail_positive";
            _audioIDNegative = "sfx_crowd_rundownfail_negative";
        }
    }
}
