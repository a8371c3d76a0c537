using UnityEngine;

namespace Game
{
    /// <summary>
    /// One state of a StateMachine. States are components on the state machine's object: the
    /// machine enters a state with In, runs Execute once per update while it is current and
    /// leaves it with Out.
    /// </summary>
    public abstract class State : MonoBehaviour
    {
        private StateMachine _stateMachine;

        /// <summary>
        /// The state machine on the same object. Looked up on first use, so states may call it
        /// from their own Awake before the machine's Awake has run.
        /// </summary>
        public StateMachine GetSM()
        {
            if (_stateMachine == null)
            {
                _stateMachine = GetComponent<StateMachine>();
            }

            return _stateMachine;
        }

        public string GetStateName()
        {
            return GetType().Name;
        }

        /// <summary>
        /// Called when the state becomes current.
        /// </summary>
        public virtual bool In()
        {
            return true;
        }

        /// <summary>
        /// Called once per update while the state is current; returns true when the state was
        /// left during the call.
        /// </summary>
        public virtual bool Execute()
        {
            return false;
        }

        /// <summary>
        /// Called when the state stops being current.
        /// </summary>
        public virtual void Out()
        {
        }
    }
}
