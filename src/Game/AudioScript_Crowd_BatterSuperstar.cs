/*
 * Binds the superstar-batter crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_BatterSuperstar : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_BatterSuperstar()
        {
            _audioIDPositive = "sfx_crowd_battersuperstar_positive";
            _audioIDNegative = "sfx_crowd_battersuperstar_negative";
        }
    }
}
