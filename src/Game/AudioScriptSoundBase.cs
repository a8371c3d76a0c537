/*
 * Plays one sound effect by its _audioID through the AudioScripts singleton, passing the
 * subclass's type name as the caller. Play() uses the default volume. Play(intensity) first turns
 * the intensity into a volume with ApplyCurve, then plays at Vector3.zero. IsPlaying asks the
 * singleton about the same ID.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A single sound effect. Play(intensity) scales the volume with _volumeCurve evaluated at
    /// intensity / _maxIntensity (clamped to 0..1).
    /// </summary>
    public abstract class AudioScriptSoundBase : MonoBehaviour
    {
        [SerializeField] protected string _audioID;
        [SerializeField] protected float _maxIntensity = 1.0f;
        /// <summary>
        /// With flat tangents on both keys, this default curve gives 0.2 at zero intensity, 1.0 at
        /// full and 0.6 halfway.
        /// </summary>
        [SerializeField] protected AnimationCurve _volumeCurve = new AnimationCurve(new Keyframe(0.0f, 0.2f), new Keyframe(1.0f, 1.0f));

        public string AudioID { get { return _audioID; } }

        public AudioObject Play()
        {
            return ManagerSingleton<AudioScripts>.Instance.PlayAudioScript(_audioID, GetType().Name);
        }

        public AudioObject Play(float intensity)
        {
            AudioScripts audioScripts = ManagerSingleton<AudioScripts>.Instance;
            // Subclasses set _maxIntensity in their constructors, for example 30 for fence bounces
            // and 40 for bat hits.
            float volume = audioScripts.ApplyCurve(_volumeCurve, intensity, true, _maxIntensity);
            return audioScripts.PlayAudioScript(_audioID, GetType().Name, Vector3.zero, volume);
        }

        public bool IsPlaying()
        {
            return ManagerSingleton<AudioScripts>.Instance.IsAudioPlaying(_audioID);
        }
    }
}
