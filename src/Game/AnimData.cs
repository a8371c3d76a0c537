/*
 * Holds one Animator hash with a transition flag and blend time, set only by the constructor since
 * the setters are private.
 */
using UnityEngine;

namespace Game
{
    public class AnimData
    {
        /// <summary>
        /// Defaults suit parameter-style entries: IsTransition true, BlendTime 0.
        /// </summary>
        public AnimData(int hash, bool isTransition = true, float blendTime = 0f)
        {
            Hash = hash;
            IsTransition = isTransition;
            BlendTime = blendTime;
        }
        
        public int Hash { get; private set; }
        public bool IsTransition { get; private set; }
        public float BlendTime { get; private set; }
    }
}
