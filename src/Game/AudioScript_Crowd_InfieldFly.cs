/*
 * Binds the infield-fly crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_InfieldFly : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_InfieldFly()
        {
            _audioIDPositive = "sfx_crowd_infieldfly_positive";
            _audioIDNegative = "sfx_crowd_infieldfly_negative";
        }
    }
}
