using UnityEngine;

namespace Game
{
    /// <summary>
    /// A crowd reaction: one sound when the reaction is positive for the home crowd, another when it
    /// is negative. Plays go through the AudioScripts crowd queue, so reactions started in the same
    /// frame are spaced out.
    /// </summary>
    public abstract class AudioScriptCrowdBase : MonoBehaviour
    {
        [SerializeField] protected string _audioIDPositive;
        [SerializeField] protected string _audioIDNegative;

        public AudioScripts.AudioIds Play(bool isPositiveReaction)
        {
            return ManagerSingleton<AudioScripts>.Instance.PlayCrowdScript(isPositiveReaction, _audioIDPositive, _audioIDNegative, GetType().Name);
        }

        /// <summary>
        /// A reaction that does not depend on the team, played with the positive sound.
        /// </summary>
        public AudioScripts.AudioIds Play()
        {
            return Play(true);
        }
    }
}
