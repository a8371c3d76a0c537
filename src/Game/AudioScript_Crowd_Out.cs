/*
 * Binds the out crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_Out : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_Out()
        {
            _audioIDPositive = "sfx_crowd_out_positive";
            _audioIDNegative = "sfx_crowd_out_negative";
        }
    }
}
