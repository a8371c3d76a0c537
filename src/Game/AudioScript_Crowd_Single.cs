/*
 * Binds the single crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_Single : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_Single()
        {
            _audioIDPositive = "sfx_crowd_single_positive";
            _audioIDNegative = "sfx_crowd_single_negative";
        }
    }
}
