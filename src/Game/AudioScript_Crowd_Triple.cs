/*
 * Binds the triple crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_Triple : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_Triple()
        {
            _audioIDPositive = "sfx_crowd_triple_positive";
            _audioIDNegative = "sfx_crowd_triple_negative";
        }
    }
}
