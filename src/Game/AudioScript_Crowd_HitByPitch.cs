/*
 * Binds the hit-by-pitch crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_HitByPitch : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_HitByPitch()
        {
            _audioIDPositive = "sfx_crowd_hitbypitch_positive";
            _audioIDNegative = "sfx_crowd_hitbypitch_negative";
        }
    }
}
