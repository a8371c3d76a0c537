/*
 * Binds the double crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_Double : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_Double()
        {
            _audioIDPositive = "sfx_crowd_double_positive";
            _audioIDNegative = "sfx_crowd_double_negative";
        }
    }
}
