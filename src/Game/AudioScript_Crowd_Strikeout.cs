/*
 * Binds the strikeout crowd reaction to its positive and negative sound IDs.
 */
namespace Game
{
    public class AudioScript_Crowd_Strikeout : AudioScriptCrowdBase
    {
        public AudioScript_Crowd_Strikeout()
        {
            _audioIDPositive = "sfx_crowd_strikeout_positive";
            _audioIDNegative = "sfx_crowd_strikeout_negative";
        }
    }
}
