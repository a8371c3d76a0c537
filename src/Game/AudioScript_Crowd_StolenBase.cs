/*
 * Binds the stolen-base crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_StolenBase : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_StolenBase()
        {
            _audioIDPositive = "sfx_crowd_stolenbase_positive";
            _audioIDNegative = "sfx_crowd_stolenbase_negative";
        }
    }
}
