using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Runs one State at a time among the State components of its object. Each state lists the
    /// transition ids (single bits) tried while it is current; a subclass tests and performs a
    /// transition in CheckAndExecuteTransition. The start state is the one set with SetStartState,
    /// else the first state given transitions. A started machine (StartStateMachine, or Start
    /// when the object starts) enters it at its first Execute, so every state and its owner are
    /// awake by then; RestartStateMachine and Reset enter it at once.
    /// </summary>
    public abstract class StateMachine : MonoBehaviour
    {
        private readonly Dictionary<Type, State> _states = new Dictionary<Type, State>();
        private readonly Dictionary<Type, int[]> _transitions = new Dictionary<Type, int[]>();

        private State _currentState;
        private Type _startState;
        private bool _isRunning;
        private bool _isInitialized;
        private bool _enterStartStateOnExecute;

        /// <summary>
        /// The time step of the update being executed.
        /// </summary>
        public float DeltaTime { get; private set; }

        protected virtual void Awake()
        {
            Initialize();
        }

        protected virtual void Start()
        {
            StartStateMachine();
        }

        protected virtual void OnDestroy()
        {
            StopStateMachine();
        }

        /// <summary>
        /// Lists the transitions of each state with SetTransitions.
        /// </summary>
        protected abstract void CreateTransitions();

        /// <summary>
        /// Tests the transition with this id and performs it when its condition holds.
        /// </summary>
        public abstract bool CheckAndExecuteTransition(int transitionId);

        private void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }

            _isInitialized = true;

            foreach (State state in GetComponents<State>())
            {
                _states[state.GetType()] = state;
            }

            CreateTransitions();
        }

        protected void SetTransitions<T>(params int[] transitionIds) where T : State
        {
            _transitions[typeof(T)] = transitionIds;

            if (_startState == null)
            {
                _startState = typeof(T);
            }
        }

        public void SetStartState(Type stateType)
        {
            _startState = stateType;
        }

        public void SetStartState<T>() where T : State
        {
            SetStartState(typeof(T));
        }

        public State GetCurrentState()
        {
            return _currentState;
        }

        /// <summary>
        /// Runs the machine; the start state is entered at the next Execute. Does nothing when the
        /// machine already runs.
        /// </summary>
        public void StartStateMachine()
        {
            Initialize();

            if (_isRunning)
            {
                return;
            }

            _isRunning = true;
            _enterStartStateOnExecute = true;
        }

        /// <summary>
        /// Leaves the current state and stops executing.
        /// </summary>
        public void StopStateMachine()
        {
            State current = _currentState;
            _currentState = null;
            _isRunning = false;
            _enterStartStateOnExecute = false;

            if (current != null)
            {
                current.Out();
            }
        }

        /// <summary>
        /// Leaves the current state and enters the start state at once.
        /// </summary>
        public void RestartStateMachine()
        {
            StopStateMachine();
            Initialize();
            _isRunning = true;

            if (_startState != null)
            {
                ChangeState(_startState);
            }
        }

        /// <summary>
        /// A running machine goes back to its start state; a stopped one stays stopped.
        /// </summary>
        public void Reset()
        {
            if (_isRunning)
            {
                RestartStateMachine();
            }
        }

        public virtual void Execute(float deltaTime)
        {
            DeltaTime = deltaTime;

            if (_enterStartStateOnExecute)
            {
                _enterStartStateOnExecute = false;
                if (_currentState == null && _startState != null)
                {
                    ChangeState(_startState);
                }
            }

            if (_isRunning && _currentState != null)
            {
                _currentState.Execute();
            }
        }

        /// <summary>
        /// Tries the transitions listed for the current state, in order, until one is taken.
        /// </summary>
        public bool ExecuteTransitions()
        {
            int[] transitionIds;
            if (_currentState == null || !_transitions.TryGetValue(_currentState.GetType(), out transitionIds))
            {
                return false;
            }

            for (int i = 0; i < transitionIds.Length; ++i)
            {
                if (CheckAndExecuteTransition(transitionIds[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tries each transition whose bit is set in the mask, lowest bit first, until one is
        /// taken.
        /// </summary>
        public bool ExecuteTransitions(uint transitionMask)
        {
            for (int bit = 0; bit < 32; ++bit)
            {
                uint transitionId = 1u << bit;
                if ((transitionMask & transitionId) != 0 && CheckAndExecuteTransition((int)transitionId))
                {
                    return true;
                }
            }

            return false;
        }

        public bool ExecuteTransitions(int transitionMask)
        {
            return ExecuteTransitions((uint)transitionMask);
        }

        /// <summary>
        /// Leaves the current state and enters the state of the given type.
        /// </summary>
        public bool ChangeState(Type stateType)
        {
            Initialize();

            State next;
            if (stateType == null || !_states.TryGetValue(stateType, out next))
            {
                if (stateType == null || !typeof(State).IsAssignableFrom(stateType))
                {
                    return false;
                }

                // A state the object was built without is added on first use.
                next = GetComponent(stateType) as State ?? gameObject.AddComponent(stateType) as State;
                if (next == null)
                {
                    return false;
                }

                _states[stateType] = next;
            }

            State previous = _currentState;
            _currentState = null;
            if (previous != null)
            {
                previous.Out();
            }

            _currentState = next;
            next.In();
            return true;
        }

        public bool ChangeState<T>() where T : State
        {
            return ChangeState(typeof(T));
        }

        /// <summary>
        /// Takes the transition with this id to the state T; a machine already in T stays in it.
        /// </summary>
        protected bool Transition<T>(int transitionId) where T : State
        {
            if (_currentState is T)
            {
                return false;
            }
            return ChangeState(typeof(T));
        }
    }
}
