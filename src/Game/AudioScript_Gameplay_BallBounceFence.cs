namespace Game
{
    /// <summary>
    /// Play(intensity) takes the ball speed in m/s; 30 m/s and more is full volume.
    /// </summary>
    public class AudioScript_Gameplay_BallBounceFence : AudioScriptSoundBase
    {
        public AudioScript_Gameplay_BallBounceFence()
        {
            _audioID = "sfx_gameplay_ballbouncefence";
            _maxIntensity = 30.0f;
        }
    }
}
