/*
 * Binds the double-play crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_DoublePlay : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_DoublePlay()
        {
            _audioIDPositive = "sfx_crowd_doubleplay_positive";
            _audioIDNegative = "sfx_crowd_doubleplay_negative";
        }
    }
}
