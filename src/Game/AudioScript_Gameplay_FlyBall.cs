using UnityEngine;

namespace Game
{
    /// <summary>
    /// The whistle of a high fly ball: started when a hit's trajectory peaks at MinHeight or more,
    /// paused with the game and stopped when the ball lands or is caught.
    /// </summary>
    public class AudioScript_Gameplay_FlyBall : MonoBehaviour
    {
        [SerializeField] private string _audioID = "sfx_gameplay_flyball";

        /// <summary>
        /// Lowest trajectory peak, in metres, that plays the sound.
        /// </summary>
        [SerializeField] private float _minHeight = 15.0f;

        private AudioObject _audioObject;

        public float MinHeight { get { return _minHeight; } }

        public bool Playing { get { return _audioObject != null && _audioObject.IsPlaying(); } }

        public void Play()
        {
            _audioObject = ManagerSingleton<AudioScripts>.Instance.PlayAudioScript(_audioID, GetType().Name);
        }

        public void Stop(float fadeOutLength)
        {
            if (_audioObject != null)
            {
                ManagerSingleton<AudioScripts>.Instance.StopAudioScript(_audioID, GetType().Name, fadeOutLength);
                _audioObject = null;
            }
        }

        public void Pause()
        {
            if (_audioObject != null)
            {
                _audioObject.Pause();
            }
        }

        public void Resume()
        {
            if (_audioObject != null)
            {
                _audioObject.Unpause();
            }
        }
    }
}
