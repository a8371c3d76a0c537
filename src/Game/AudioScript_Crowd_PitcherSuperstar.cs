/*
 * Binds the superstar-pitcher crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_PitcherSuperstar : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_PitcherSuperstar()
        {
            _audioIDPositive = "sfx_crowd_pitchersuperstar_positive";
            _audioIDNegative = "sfx_crowd_pitchersuperstar_negative";
        }
    }
}
