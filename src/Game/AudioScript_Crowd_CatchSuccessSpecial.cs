/*
 * Binds the special successful-catch crowd reaction to its own positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_CatchSuccessSpecial : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_CatchSuccessSpecial()
        {
            _audioIDPositive = "sfx_crowd_catchsuccessspecial_positive";
            _audioIDNegative = "sfx_crowd_catchsuccessspecial_negative";
        }
    }
}
