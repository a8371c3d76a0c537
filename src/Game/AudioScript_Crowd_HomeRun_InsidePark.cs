/*
 * Binds the inside-the-park home-run crowd reaction to its own positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_HomeRun_InsidePark : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_HomeRun_InsidePark()
        {
            _audioIDPositive = "sfx_crowd_homerun_insidepark_positive";
            _audioIDNegative = "sfx_crowd_homerun_insidepark_negative";
        }
    }
}
