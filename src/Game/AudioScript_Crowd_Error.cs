/*
 * Binds the error crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_Error : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_Error()
        {
            _audioIDPositive = "sfx_crowd_error_positive";
            _audioIDNegative = "sfx_crowd_error_negative";
        }
    }
}
