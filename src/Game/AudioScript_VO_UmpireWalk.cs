/*
 * Umpire's walk voice line, played as a single sound effect.
 */
namespace Game
{
    public class AudioScript_VO_UmpireWalk : AudioScriptSoundBase
    {
        public AudioScript_VO_UmpireWalk()
        {
            _audioID = "vo_umpirewalk";
        }
    }
}
