/*
 * Binds the grand-slam crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_GrandSlam : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_GrandSlam()
        {
            _audioIDPositive = "sfx_crowd_grandslam_positive";
            _audioIDNegative = "sfx_crowd_grandslam_negative";
        }
    }
}
