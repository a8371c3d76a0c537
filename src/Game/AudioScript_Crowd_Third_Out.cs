/*
 * Binds the third-out crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_Third_Out : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_Third_Out()
        {
            _audioIDPositive = "sfx_crowd_third_out_positive";
            _audioIDNegative = "sfx_crowd_third_out_negative";
        }
    }
}
