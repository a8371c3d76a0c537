/*
 * Sets the half-innings track ID used by the base Play and Stop.
 */
namespace Game
{
    public class AudioScript_Music_Half_Innings : AudioScriptMusicBase
    {
        public AudioScript_Music_Half_Innings()
        {
            _audioID = "mus_half_innings";
        }
    }
}
