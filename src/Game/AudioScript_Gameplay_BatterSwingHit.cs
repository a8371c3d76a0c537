namespace Game
{
    /// <summary>
    /// Play(intensity) takes the bat speed in m/s; 40 m/s and more is full volume.
    /// </summary>
    public class AudioScript_Gameplay_BatterSwingHit : AudioScriptSoundBase
    {
        public AudioScript_Gameplay_BatterSwingHit()
        {
            _audioID = "sfx_gameplay_batterswinghit";
            _maxIntensity = 40.0f;
        }
    }
}
