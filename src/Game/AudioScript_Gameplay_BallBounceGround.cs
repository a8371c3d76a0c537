namespace Game
{
    /// <summary>
    /// Play(intensity) takes the bounce strength (bounce height in metres or squared downward speed / 100).
    /// </summary>
    public class AudioScript_Gameplay_BallBounceGround : AudioScriptSoundBase
    {
        public AudioScript_Gameplay_BallBounceGround()
        {
            _audioID = "sfx_gameplay_ballbounceground";
            _maxIntensity = 1.0f;
        }
    }
}
