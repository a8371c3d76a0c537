// Stand-in for the ClockStone Audio Toolkit's AudioCategory: a named group of sounds with one volume.
[System.Serializable]
public class AudioCategory
{
    public string Name;

    public AudioItem[] AudioItems = new AudioItem[0];

    float _volume = 1f;

    public float Volume
    {
        get { return _volume; }
        set { _volume = value; }
    }

    public AudioCategory() { }

    public AudioCategory(string name)
    {
        Name = name;
    }
}
