/*
 * Binds the crowd reaction for a foul bunt on two strikes to its sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_FoulBunt2Strikes : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_FoulBunt2Strikes()
        {
            _audioIDPositive = "sfx_crowd_foulbunt2strikes_positive";
            _audioIDNegative = "sfx_crowd_foulbunt2strikes_negative";
        }
    }
}
