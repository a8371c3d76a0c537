/*
 * Binds the ground-rule-double crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_GroundRuleDouble : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_GroundRuleDouble()
        {
            _audioIDPositive = "sfx_crowd_groundruledouble_positive";
            _audioIDNegative = "sfx_crowd_groundruledouble_negative";
        }
    }
}
