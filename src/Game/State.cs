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
        /// The ids of the machine's transitions this state takes of its own, as its prefab lists
        /// them; they are tried, in order, at each Execute.
        /// </summary>
        [SerializeField]
        private int[] _transitions = new int[0];

        /// <summary>
        /// Called once per update while the state is current; returns true when the state was
        /// left during the call (by one of its own transitions).
        /// </summary>
        public virtual bool Execute()
        {
            for (int i = 0; i < _transitions.Length; ++i)
            {
                if (GetSM().CheckAndExecuteTransition(_transitions[i]))
                {
                    return true;
                }
            }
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
