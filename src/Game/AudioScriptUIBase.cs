using UnityEngine;

namespace Game
{
    /// <summary>
    /// A menu sound with one variant per UISound.SoundEvent: eGeneric plays _audioID, another event
    /// plays _audioID followed by the event's name ("ui_select_startgame" for eStartGame), and eNone
    /// plays nothing.
    /// </summary>
    public abstract class AudioScriptUIBase : MonoBehaviour
    {
        [SerializeField] protected string _audioID;

        public AudioObject Play(UISound.SoundEvent soundEvent, bool syncSound)
        {
            return ManagerSingleton<AudioScripts>.Instance.PlayAudioScript(GetAudioID(soundEvent), GetType().Name, syncSound);
        }

        public void Stop(UISound.SoundEvent soundEvent)
        {
            ManagerSingleton<AudioScripts>.Instance.StopAudioScript(GetAudioID(soundEvent), GetType().Name);
        }

        public bool IsPlaying(UISound.SoundEvent soundEvent)
        {
            string audioID = GetAudioID(soundEvent);
            return !string.IsNullOrEmpty(audioID) && ManagerSingleton<AudioScripts>.Instance.IsAudioPlaying(audioID);
        }

        private string GetAudioID(UISound.SoundEvent soundEvent)
        {
            switch (soundEvent)
            {
                case UISound.SoundEvent.eNone:
                    return string.Empty;
                case UISound.SoundEvent.eGeneric:
                    return _audioID;
                default:
                    return _audioID + "_" + soundEvent.ToString().Substring(1).ToLowerInvariant();
            }
        }
    }
}
