/*
 * Binds the strike crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_Strike : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_Strike()
        {
            _audioIDPositive = "sfx_crowd_strike_positive";
            _audioIDNegative = "sfx_crowd_strike_negative";
        }
    }
}
