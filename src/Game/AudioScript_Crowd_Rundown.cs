/*
 * Binds the rundown crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_Rundown : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_Rundown()
        {
            _audioIDPositive = "sfx_crowd_rundown_positive";
            _audioIDNegative = "sfx_crowd_rundown_negative";
        }
    }
}
