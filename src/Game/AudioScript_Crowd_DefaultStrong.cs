namespace Game
{
    /// <summary>
    /// Crowd bed loop, played at once (not through the crowd queue).
    /// </summary>
    public class AudioScript_Crowd_DefaultStrong : AudioScriptSoundBase
    {
        public AudioScript_Crowd_DefaultStrong()
        {
            _audioID = "sfx_crowd_bed_strong";
        }
    }
}
