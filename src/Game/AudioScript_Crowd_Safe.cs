/*
 * Binds the safe crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_Safe : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_Safe()
        {
            _audioIDPositive = "sfx_crowd_safe_positive";
            _audioIDNegative = "sfx_crowd_safe_negative";
        }
    }
}
