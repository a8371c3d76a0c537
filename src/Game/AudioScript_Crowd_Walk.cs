/*
 * Binds the walk crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_Walk : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_Walk()
        {
            _audioIDPositive = "sfx_crowd_walk_positive";
            _audioIDNegative = "sfx_crowd_walk_negative";
        }
    }
}
