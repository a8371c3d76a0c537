/*
 * Umpire's strikeout voice line, played as a single sound effect.
 */
namespace Game
{
    public class AudioScript_VO_UmpireStrikeout : AudioScriptSoundBase
    {
        public AudioScript_VO_UmpireStrikeout()
        {
            _audioID = "vo_umpirestrikeout";
        }
    }
}
