/*
 * Turns this object's AudioListener off while the app lacks focus and back on when focus returns.
 */
using UnityEngine;

public class AudioMuteOnUnfocus : MonoBehaviour
{
    private AudioListener _audioListener;

	void Awake ()
    {
	    _audioListener = GetComponent<AudioListener>();
	}
	
	void OnApplicationFocus(bool focus)
	{
        _audioListener.enabled = focus;
	}
}
