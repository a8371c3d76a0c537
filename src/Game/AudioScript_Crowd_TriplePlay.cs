/*
 * Binds the triple-play crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_TriplePlay : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_TriplePlay()
        {
            _audioIDPositive = "sfx_crowd_tripleplay_positive";
            _audioIDNegative = "sfx_crowd_tripleplay_negative";
        }
    }
}
