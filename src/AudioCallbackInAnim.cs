/*
 * Plays the audio item with the given id at this object's transform, ignoring unknown ids.
 */
using UnityEngine;

public class AudioCallbackInAnim : MonoBehaviour
{
    private void SoundEventCallback(string soundId)
    {
	    if (AudioController.GetAudioItem(soundId) != null)
	    {
	        AudioController.Play(soundId, transform);
	    }
    }
}
