// Stand-in for the ClockStone Audio Toolkit's AudioObject: one playing sound, on its own game object.
// Nothing is heard; it keeps its volume, pitch and play state, and ends after its clip's length
// (unless looping) or after a fade-out.
using UnityEngine;

public class AudioObject : MonoBehaviour
{
    AudioItem _item;
    float _volumeItem = 1f;
    float _pitch = 1f;
    float _playedTime = 0f;
    bool _playing = false;
    bool _paused = false;
    float _fadeOutLeft = -1f;

    public string audioID { get { return _item != null ? _item.Name : null; } }

    public AudioItem audioItem { get { return _item; } }

    public AudioCategory category { get { return _item != null ? _item.category : null; } }

    /// <summary>The item's own volume for this play (the category's volume applies on top).</summary>
    public float volumeItem
    {
        get { return _volumeItem; }
        set { _volumeItem = value; }
    }

    /// <summary>volumeItem times the category's volume.</summary>
    public float volume
    {
        get { return category != null ? _volumeItem * category.Volume : _volumeItem; }
    }

    public float pitch
    {
        get { return _pitch; }
        set { _pitch = value; }
    }

    internal void Begin(AudioItem item, float volume)
    {
        _item = item;
        _volumeItem = item.Volume * volume;
        _playing = true;
    }

    public bool IsPlaying()
    {
        return _playing && !_paused;
    }

    public bool IsPaused()
    {
        return _paused;
    }

    public bool isFadingOut { get { return _playing && _fadeOutLeft >= 0f; } }

    public void Pause()
    {
        _paused = true;
    }

    public void Unpause()
    {
        _paused = false;
    }

    /// <summary>Ends the sound, at once or after fadeOutLength seconds.</summary>
    public void Stop(float fadeOutLength)
    {
        if (!_playing) return;
        if (fadeOutLength > 0f)
        {
            if (_fadeOutLeft < 0f || fadeOutLength < _fadeOutLeft) _fadeOutLeft = fadeOutLength;
        }
        else
        {
            Finish();
        }
    }

    public void Stop()
    {
        Stop(0f);
    }

    protected void Update()
    {
        if (!_playing || _paused) return;
        float dt = Time.deltaTime;
        if (_fadeOutLeft >= 0f)
        {
            _fadeOutLeft -= dt;
            if (_fadeOutLeft <= 0f)
            {
                Finish();
                return;
            }
        }
        _playedTime += dt * _pitch;
        if (!_item.Loop && _playedTime >= _item.ClipLength)
        {
            Finish();
        }
    }

    void Finish()
    {
        _playing = false;
        _fadeOutLeft = -1f;
        AudioController.Forget(this);
        Destroy(gameObject);
    }

    /// <summary>A sound whose object goes (with its scene) stops.</summary>
    protected void OnDestroy()
    {
        _playing = false;
        AudioController.Forget(this);
    }
}
