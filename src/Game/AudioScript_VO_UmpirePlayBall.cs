/*
 * Umpire's play-ball voice line, played as a single sound effect.
 */
namespace Game
{
    public class AudioScript_VO_UmpirePlayBall : AudioScriptSoundBase
    {
        public AudioScript_VO_UmpirePlayBall()
        {
            _audioID = "vo_umpireplayball";
        }
    }
}
