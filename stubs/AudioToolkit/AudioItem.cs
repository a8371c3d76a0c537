// Stand-in for the ClockStone Audio Toolkit's AudioItem: a sound that can be played by its name. No
// sound data: ClipLength stands in for the length of its clip.
[System.Serializable]
public class AudioItem
{
    public string Name;

    /// <summary>Plays until stopped.</summary>
    public bool Loop = false;

    public float Volume = 1f;

    /// <summary>Seconds a non-looping play lasts.</summary>
    public float ClipLength = 0f;

    [System.NonSerialized]
    public AudioCategory category;
}
