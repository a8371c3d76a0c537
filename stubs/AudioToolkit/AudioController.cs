// Stand-in for the ClockStone Audio Toolkit's AudioController: plays sounds by audio id from its
// categories, keeps what plays, the current music and the category volumes. Nothing is heard. The
// categories and their items are scene data, set in AudioCategories.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a sound by finding the first item of that name across AudioCategories, giving each play a
/// new game object with an AudioObject, and keeping it in _playing until that object calls Forget
/// on finishing or being destroyed, which also clears the current music. No clip or AudioSource is
/// involved, so the stop, pause and volume calls only change AudioObject state.
/// </summary>
public class AudioController : SingletonMonoBehaviour<AudioController>
{
    public AudioCategory[] AudioCategories = new AudioCategory[0];

    readonly List<AudioObject> _playing = new List<AudioObject>();
    AudioObject _currentMusic;

    public static AudioObject Play(string audioID, Transform parentObj)
    {
        AudioObject obj = Instance.PlayItem(audioID, 1f);
        if (obj != null && parentObj != null)
        {
            obj.transform.parent = parentObj;
            obj.transform.localPosition = Vector3.zero;
        }
        return obj;
    }

    public static AudioObject Play(string audioID, Vector3 worldPosition, float volume)
    {
        AudioObject obj = Instance.PlayItem(audioID, volume);
        if (obj != null) obj.transform.position = worldPosition;
        return obj;
    }

    /// <summary>Stops the current music and plays audioID as music.</summary>
    public static AudioObject PlayMusic(string audioID)
    {
        AudioController ac = Instance;
        if (ac._currentMusic != null) ac._currentMusic.Stop(0f);
        ac._currentMusic = ac.PlayItem(audioID, 1f);
        return ac._currentMusic;
    }

    public static bool StopMusic(float fadeOut)
    {
        AudioController ac = Instance;
        if (ac._currentMusic == null) return false;
        ac._currentMusic.Stop(fadeOut);
        ac._currentMusic = null;
        return true;
    }

    public static AudioObject GetCurrentMusic()
    {
        return Instance._currentMusic;
    }

    /// <summary>Stops every play of audioID, at once or over fadeOutLength seconds.</summary>
    public static bool Stop(string audioID, float fadeOutLength)
    {
        List<AudioObject> objs = Instance.GetPlaying(audioID);
        for (int i = 0; i < objs.Count; i++)
        {
            objs[i].Stop(fadeOutLength);
        }
        return objs.Count > 0;
    }

    public static bool IsPlaying(string audioID)
    {
        List<AudioObject> objs = Instance.GetPlaying(audioID);
        for (int i = 0; i < objs.Count; i++)
        {
            if (objs[i].IsPlaying()) return true;
        }
        return false;
    }

    public static bool IsFadingOut(string audioID)
    {
        List<AudioObject> objs = Instance.GetPlaying(audioID);
        for (int i = 0; i < objs.Count; i++)
        {
            if (objs[i].isFadingOut) return true;
        }
        return false;
    }

    /// <summary>Pauses every sound of the category.</summary>
    public static void PauseCategory(string categoryName, float fadeOut)
    {
        List<AudioObject> playing = Instance._playing;
        for (int i = 0; i < playing.Count; i++)
        {
            AudioCategory cat = playing[i].category;
            if (cat != null && cat.Name == categoryName) playing[i].Pause();
        }
    }

    public static AudioItem GetAudioItem(string audioID)
    {
        return Instance.FindItem(audioID);
    }

    public static AudioCategory GetCategory(string name)
    {
        AudioCategory[] categories = Instance.AudioCategories;
        for (int i = 0; categories != null && i < categories.Length; i++)
        {
            if (categories[i] != null && categories[i].Name == name) return categories[i];
        }
        return null;
    }

    /// <summary>The category's volume; 0 (with a warning) when there is no such category.</summary>
    public static float GetCategoryVolume(string name)
    {
        AudioCategory category = GetCategory(name);
        if (category != null) return category.Volume;
        Debug.LogWarning("No audio category with name " + name);
        return 0f;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        AudioCategory category = GetCategory(name);
        if (category != null) category.Volume = volume;
        else Debug.LogWarning("No audio category with name " + name);
    }

    internal static void Forget(AudioObject obj)
    {
        // Forget is called by an AudioObject as it finishes or is destroyed; checking
        // DoesInstanceExist first keeps Instance from making a new controller during teardown.
        if (!DoesInstanceExist()) return;
        AudioController ac = Instance;
        ac._playing.Remove(obj);
        if (ac._currentMusic == obj) ac._currentMusic = null;
    }

    AudioItem FindItem(string audioID)
    {
        for (int i = 0; AudioCategories != null && i < AudioCategories.Length; i++)
        {
            AudioCategory cat = AudioCategories[i];
            if (cat == null || cat.AudioItems == null) continue;
            for (int j = 0; j < cat.AudioItems.Length; j++)
            {
                AudioItem item = cat.AudioItems[j];
                if (item != null && item.Name == audioID)
                {
                    item.category = cat;
                    return item;
                }
            }
        }
        return null;
    }

    List<AudioObject> GetPlaying(string audioID)
    {
        List<AudioObject> result = new List<AudioObject>();
        for (int i = 0; i < _playing.Count; i++)
        {
            if (_playing[i].audioID == audioID) result.Add(_playing[i]);
        }
        return result;
    }

    /// <summary>A new AudioObject playing the item, or null (with a warning) for an unknown id.</summary>
    AudioObject PlayItem(string audioID, float volume)
    {
        AudioItem item = FindItem(audioID);
        if (item == null)
        {
            Debug.LogWarning("Audio item with name '" + audioID + "' does not exist");
            return null;
        }
        AudioObject obj = new GameObject("AudioObject:" + audioID).AddComponent<AudioObject>();
        obj.Begin(item, volume);
        _playing.Add(obj);
        return obj;
    }
}
