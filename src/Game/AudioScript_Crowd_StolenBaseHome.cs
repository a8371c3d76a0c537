/*
 * Binds the crowd reaction for stealing home to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_StolenBaseHome : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_StolenBaseHome()
        {
            _audioIDPositive = "sfx_crowd_stolenbasehome_positive";
            _audioIDNegative = "sfx_crowd_stolenbasehome_negative";
        }
    }
}
