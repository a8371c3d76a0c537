/*
 * Binds the home-run crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_HomeRun : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_HomeRun()
        {
            _audioIDPositive = "sfx_crowd_homerun_positive";
            _audioIDNegative = "sfx_crowd_homerun_negative";
        }
    }
}
