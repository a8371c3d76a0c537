/*
 * Binds the run-scored crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_ScoreRun : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_ScoreRun()
        {
            _audioIDPositive = "sfx_crowd_scorerun_positive";
            _audioIDNegative = "sfx_crowd_scorerun_negative";
        }
    }
}
