using UnityEngine;

namespace Game
{
    /// <summary>
    /// A music track; playing it replaces the current music.
    /// </summary>
    public abstract class AudioScriptMusicBase : MonoBehaviour
    {
        [SerializeField] protected string _audioID;
        [SerializeField] protected float _fadeOutTime = 1.0f;

        public string AudioID { get { return _audioID; } }

        public void Play()
        {
            ManagerSingleton<AudioScripts>.Instance.PlayMusicScript(_audioID, GetType().Name);
        }

        /// <summary>
        /// Fades the music out, only when this track is the one playing.
        /// </summary>
        public void Stop()
        {
            ManagerSingleton<AudioScripts>.Instance.StopMusicScript(_audioID, _fadeOutTime);
        }
    }
}
