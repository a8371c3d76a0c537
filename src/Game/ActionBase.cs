using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Something an agent (fielder or runner) is doing: usually heading for ActionTarget on the
    /// field. A role calls ExecuteAI or ExecuteUser once per update; the action ends with Stop,
    /// which calls the finished callback once.
    /// </summary>
    public class ActionBase : IDisposable
    {
        /// <summary>
        /// Distance (XZ) within which the target counts as reached when the agent's own step is
        /// smaller.
        /// </summary>
        private const float kTargetReachedDistance = 0.05f;

        private Action _onFinishedCallback;
        private bool _isStopped;
        private bool _isTargetReached;

        public ActionBase(RBIAgent agent, Action onFinishedCallback, eDefensePosition playLocation, Action onTargetReached)
        {
            Agent = agent;
            _onFinishedCallback = onFinishedCallback;
            PlayLocation = playLocation;

            if (onTargetReached != null)
            {
                OnTargetReached += onTargetReached;
            }
        }

        /// <summary>
        /// Raised each time the agent arrives at ActionTarget.
        /// </summary>
        public event Action OnTargetReached;

        public RBIAgent Agent { get; private set; }

        /// <summary>
        /// Where the agent heads, on the ground plane (x, z).
        /// </summary>
        public Vector2 ActionTarget { get; set; }

        /// <summary>
        /// Where the play is being made.
        /// </summary>
        public eDefensePosition PlayLocation { get; set; }

        /// <summary>
        /// Set by the first Execute (or by an action that starts at once).
        /// </summary>
        public bool Started { get; protected set; }

        protected bool IsStopped
        {
            get { return _isStopped; }
        }

        public virtual eActionType ActionType
        {
            get { return eActionType.Undefined; }
        }

        public string Name
        {
            get { return GetType().Name; }
        }

        public void SetOnFinishedCallback(Action onFinishedCallback)
        {
            _onFinishedCallback = onFinishedCallback;
        }

        /// <summary>
        /// One update of the action under AI control.
        /// </summary>
        public void ExecuteAI(float deltaTime)
        {
            if (_isStopped)
            {
                return;
            }

            Started = true;
            ExecuteAI_Impl(deltaTime);
        }

        /// <summary>
        /// One update of the action while a user steers the agent.
        /// </summary>
        public void ExecuteUser(float deltaTime)
        {
            if (_isStopped)
            {
                return;
            }

            Started = true;
            ExecuteUser_Impl(deltaTime);
        }

        /// <summary>
        /// By default the AI walks the agent to ActionTarget.
        /// </summary>
        protected virtual void ExecuteAI_Impl(float deltaTime)
        {
            UpdateMovement(deltaTime);
        }

        /// <summary>
        /// By default the user's input moves the agent, so the action itself does nothing.
        /// </summary>
        protected virtual void ExecuteUser_Impl(float deltaTime)
        {
        }

        /// <summary>
        /// Stops the action when its work is done; actions that end on their own override it.
        /// </summary>
        protected virtual void CheckActionFinished()
        {
        }

        /// <summary>
        /// Ends the action; the finished callback runs on the first call only.
        /// </summary>
        public virtual void Stop()
        {
            if (_isStopped)
            {
                return;
            }

            _isStopped = true;

            Action onFinished = _onFinishedCallback;
            _onFinishedCallback = null;
            if (onFinished != null)
            {
                onFinished();
            }
        }

        /// <summary>
        /// Drops the callbacks without running them.
        /// </summary>
        public virtual void Dispose()
        {
            _isStopped = true;
            _onFinishedCallback = null;
            OnTargetReached = null;
        }

        /// <summary>
        /// Steers the agent toward ActionTarget at its top speed (a fielder's movement manager
        /// then moves it, a runner's run state moves it) and raises OnTargetReached on arrival.
        /// </summary>
        protected void UpdateMovement(float deltaTime)
        {
            Vector2 position = Agent.GetXZPosition();
            Vector2 toTarget = ActionTarget - position;
            float distance = toTarget.magnitude;
            float reachDistance = Mathf.Max(kTargetReachedDistance, Agent.MaxMovingSpeed * deltaTime);

            Agent.MovementManager.Target = ActionTarget;

            if (distance <= reachDistance)
            {
                Agent.MovingSpeed = 0.0f;

                if (!_isTargetReached)
                {
                    _isTargetReached = true;
                    DispatchTargetReached();
                }

                return;
            }

            _isTargetReached = false;
            Agent.MoveDirection = new Vector3(toTarget.x / distance, 0.0f, toTarget.y / distance);
            Agent.MovingSpeed = Agent.MaxMovingSpeed;
        }

        protected void DispatchTargetReached()
        {
            if (OnTargetReached != null)
            {
                OnTargetReached();
            }
        }

        public override string ToString()
        {
            return Name + " (" + ActionType + ")";
        }
    }
}
