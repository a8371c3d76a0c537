/*
 * Wraps a Unity Animator so game code can drive animation parameters while networked copies stay
 * in step. Networked setters drop the call when no Animator is assigned, when the value already
 * matches, or when this machine is a network observer (unless localOnly is passed). Otherwise, if
 * ShouldSendRPC holds, they forward the change through RPCManager to the other peers and then
 * apply it locally. Each RPC_ handler applies a received change only on an observer. SetBool,
 * speed, look-at and Crossfade act on the local Animator alone.
 */
using UnityEngine;

namespace Game
{
    public class Mecanim : MonoBehaviour
    {
        /// <summary>
        /// Assign through the Animator property so the pause speed and root-motion reset are
        /// applied.
        /// </summary>
        private Animator _animator;
        
        /// <summary>
        /// All five conditions must hold, so only the owner of networkView in a connected online
        /// game with networkEnabled set broadcasts.
        /// </summary>
        private bool ShouldSendRPC
        {
            get { return MultiplayerManager.IsOnlineGame && MultiplayerManager.IsConnected && networkEnabled && null != networkView && networkView.isMine; }
        }
        
        /// <summary>
        /// Read from BallGameModel on every access rather than cached.
        /// </summary>
        private bool IsNetworkObserver
        {
            get { return ManagerSingleton<BallGameModel>.Instance.IsNetworkObserver; }
        }
        
        public bool networkEnabled { get; set; }
        
        #region Animator ----------------------------------------------------
        /// <summary>
        /// Getters return false, 0 or 0f with no Animator, which the setters' unchanged-value
        /// checks rely on.
        /// </summary>
        public bool GetBool(int id)
        {
            return null != Animator && Animator.GetBool(id);
        }
        
        public int GetInt(int id)
        {
            return null != Animator ? Animator.GetInteger(id) : 0;
        }
        
        public float GetFloat(int id)
        {
            return null != Animator ? Animator.GetFloat(id) : 0f;
        }
        
        /// <summary>
        /// These state queries dereference Animator with no null check, so it must be assigned
        /// first.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return Animator.GetCurrentAnimatorStateInfo(layerIndex);
        }
        
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return Animator.GetNextAnimatorStateInfo(layerIndex);
        }
        
        /// <summary>
        /// Takes the first clip on the layer; an empty clip array makes the index throw.
        /// </summary>
        public AnimationInfo GetCurrentAnimationClipState(int layerIndex)
        {
            return Animator.GetCurrentAnimationClipState(layerIndex)[0];
        }
        
        /// <summary>
        /// Static, which lets the helper classes compute their hash fields in static initializers.
        /// </summary>
        public static int StringToHash(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash;
        }
        #endregion
        
        /// <summary>
        /// Hides Component.transform with the Animator's transform, which can belong to another
        /// GameObject; null with no Animator.
        /// </summary>
        public new Transform transform
        {
            get { return null != Animator ? Animator.transform : null; }
        }
        
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return Animator.runtimeAnimatorController; }
            
            set
            {
                if(Animator != null)
                    Animator.runtimeAnimatorController = value;
            }
        }
        
        /// <summary>
        /// These hide the inherited lookups and search from the Animator's GameObject instead of
        /// this component's.
        /// </summary>
        public new T[] GetComponentsInChildren<T>() where T : UnityEngine.Component
        {
            return Animator.GetComponentsInChildren<T>();
        }

        public new T GetComponent<T>() where T : UnityEngine.Component
        {
            return Animator.GetComponent<T>();
        }
        
        /// <summary>
        /// A newly assigned Animator gets speed 0 while SimulationManager is paused and 1
        /// otherwise, with root motion turned off; assigning null only clears the field.
        /// </summary>
        public Animator Animator
        {
            get 
            {
                return _animator;
            }
            
            set
            {
                _animator = value;
                
                if(Animator != null)
                {
                    Animator.speed = ManagerSingleton<SimulationManager>.Instance.IsPaused ? 0 : 1;
                    Animator.applyRootMotion = false;
                }
            }
        }
        
        public void SetInt(int id, int value)
        {
            SetInt(id, value, false);
        }
        
        /// <summary>
        /// localOnly lets an observer change its own copy and skips the broadcast; SetInt(id, 2)
        /// while the parameter already reads 2 returns before any RPC is sent.
        /// </summary>
        public void SetInt(int id, int value, bool localOnly)
        {
            if(null == Animator || GetInt(id) == value || (IsNetworkObserver && !localOnly))
                return;
            
            if(ShouldSendRPC && !localOnly)
                SendRPC("RPC_SetInt",RPCMode.Others,id,value);
            
            Animator.SetInteger(id, value);
        }
        
        /// <summary>
        /// Ignored unless this machine is an observer.
        /// </summary>
        [RPC]
        private void RPC_SetInt(int id, int value)
        {
            if(null != Animator && IsNetworkObserver)
            {
                Animator.SetInteger(id, value);
            }
        }
        
        public void SetFloat(int id, float value)
        {
            SetFloat(id, value, false);
        }
        
        /// <summary>
        /// Same flow as SetInt, with an exact float comparison: setting 0.5f over a stored 0.5f
        /// skips both the RPC and the set.
        /// </summary>
        public void SetFloat(int id, float value, bool localOnly)
        {
            if(null == Animator || GetFloat(id) == value || (IsNetworkObserver && !localOnly))
                return;
            
            if(ShouldSendRPC && !localOnly)
                SendRPC("RPC_SetFloat",RPCMode.Others,id,value);
            
            Animator.SetFloat(id, value);
        }
        
        [RPC]
        private void RPC_SetFloat(int id, float value)
        {
            if(null != Animator && IsNetworkObserver)
            {
                Animator.SetFloat(id, value);
            }
        }
        
        /// <summary>
        /// No unchanged-value check, so each call re-fires and re-broadcasts; with no localOnly
        /// form, observers can never fire triggers through here.
        /// </summary>
        public void SetTrigger(int id)
        {
            if(null == Animator || IsNetworkObserver)
                return;
            
            if(ShouldSendRPC)
                SendRPC("RPC_SetTrigger",RPCMode.Others,id);
            
            Animator.SetTrigger(id);
        }
        
        [RPC]
        private void RPC_SetTrigger(int id)
        {
            if(null != Animator && IsNetworkObserver)
            {
                Animator.SetTrigger(id);
            }
        }
        
        public void ResetTrigger(int id)
        {
            if(null == Animator || IsNetworkObserver)
                return;
            
            if(ShouldSendRPC)
                SendRPC("RPC_ResetTrigger",RPCMode.Others,id);
            
            Animator.ResetTrigger(id);
        }
        
        [RPC]
        private void RPC_ResetTrigger(int id)
        {
            if(null != Animator && IsNetworkObserver)
            {
                Animator.ResetTrigger(id);
            }
        }
        
        /// <summary>
        /// Local only: no RPC and no observer check, so observers can set bools too.
        /// </summary>
        public void SetBool(int id, bool value)
        {
            if(null == Animator || GetBool(id) == value)
                return;
            
            Animator.SetBool(id, value);
        }
        
        public void SetLookAtPosition(Vector3 lookAtPosition)
        {
            if(null != Animator)
                Animator.SetLookAtPosition(lookAtPosition);
        }
        
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight)
        {
            if(null != Animator)
                Animator.SetLookAtWeight(weight, bodyWeight, headWeight, eyesWeight, clampWeight);
        }
        
        /// <summary>
        /// The getter gives 0 with no Animator, so the setter then ignores 0; it never broadcasts
        /// and has no observer check.
        /// </summary>
        public float speed
        {
            get 
            {
                float val = 0f;
                if(Animator != null)
                    val = Animator.speed;
                
                return val;
            }
            
            set
            {
                if(value == speed)
                    return;
                
                SetSpeed(value);
            }
        }
        
        private void SetSpeed(float value)
        {
            if(null != Animator)
                Animator.speed = value;
        }
        
        /// <summary>
        /// Applies a received speed only on observers.
        /// </summary>
        [RPC]
        private void RPC_speed(float value)
        {
            if(IsNetworkObserver)
                SetSpeed(value);
        }
        
        /// <summary>
        /// The getter needs an assigned Animator; the setter follows SetTrigger's guard and
        /// broadcast order.
        /// </summary>
        public bool applyRootMotion
        {
            get { return Animator.applyRootMotion; }
            
            set
            {
                if(null == Animator || value == applyRootMotion || IsNetworkObserver)
                    return;
                
                if(ShouldSendRPC)
                    SendRPC("RPC_applyRootMotion",RPCMode.Others,value);
                
                Animator.applyRootMotion = value;
            }
        }
        
        [RPC]
        private void RPC_applyRootMotion(bool value)
        {
            if(null != Animator && IsNetworkObserver)
                Animator.applyRootMotion = value;
        }
        
        /// <summary>
        /// Always layer 0 and never networked; normalizedTime is where in the target state playback
        /// starts.
        /// </summary>
        public void Crossfade(int stateNameHash, float duration, float normalizedTime)
        {
            if(null != Animator)
                Animator.CrossFade(stateNameHash, duration, 0, normalizedTime);
        }
        
        /// <summary>
        /// Broadcasts go through RPCManager tagged eRPCType.Animation, using this component's
        /// networkView.
        /// </summary>
        private void SendRPC(string name, RPCMode mode, params object[] args)
        {
            ManagerSingleton<RPCManager>.Instance.SendRPC(networkView, eRPCType.Animation, name, mode, args);
        }
    }
}
