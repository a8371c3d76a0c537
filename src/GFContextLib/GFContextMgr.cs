using System;
using System.Collections.Generic;
using GFAsyncLib;

namespace GFContextLib
{
    /// <summary>
    /// Runs one context at a time out of the uids it registers. Transitions are requested and
    /// carried out in order: the current context is left, then the new one is entered. A
    /// transition may stack the current uid so a back transition can return to it.
    /// </summary>
    public abstract class GFContextMgr
    {
        /// <summary>
        /// Uids shared by every manager; each manager declares its own ContextUid beside it.
        /// </summary>
        public enum ContextUid : uint
        {
            Invalid = 0U
        }

        /// <summary>
        /// A requested transition. EnterContextTask finishes once its context has entered and
        /// LeaveContextTask once that context has been left again.
        /// </summary>
        public class ContextTransition
        {
            internal ContextTransition(GFAsyncTaskMgr aAsyncTaskMgr, Kind aKind, uint aContextUid, uint aTransitionId, object aUserData, bool aStackCurrent)
            {
                TransitionKind = aKind;
                ContextUid = aContextUid;
                TransitionId = aTransitionId;
                UserData = aUserData;
                StackCurrent = aStackCurrent;
                EnterContextTask = new GFMasterAsyncTask(aAsyncTaskMgr);
                LeaveContextTask = new GFMasterAsyncTask(aAsyncTaskMgr);
            }

            internal enum Kind
            {
                eForward,
                eBack,
                eEnd
            }

            internal Kind TransitionKind { get; private set; }

            public uint ContextUid { get; internal set; }

            public uint TransitionId { get; private set; }

            public object UserData { get; private set; }

            public bool StackCurrent { get; private set; }

            public GFMasterAsyncTask EnterContextTask { get; private set; }

            public GFMasterAsyncTask LeaveContextTask { get; private set; }
        }

        private readonly HashSet<uint> _registeredUids = new HashSet<uint>();
        private readonly Dictionary<uint, GFContext> _contexts = new Dictionary<uint, GFContext>();
        private readonly Queue<ContextTransition> _pendingTransitions = new Queue<ContextTransition>();
        // Uids to go back to, the most recent last.
        private readonly List<uint> _history = new List<uint>();
        private GFContext _currentContext;
        private ContextTransition _currentTransition;
        // The transition being carried out while the current context is left.
        private ContextTransition _nextTransition;
        private GFContext _nextContext;

        protected GFContextMgr(GFAsyncTaskMgr aAsyncTaskMgr)
        {
            AsyncTaskMgr = aAsyncTaskMgr;
        }

        public GFAsyncTaskMgr AsyncTaskMgr { get; private set; }

        public GFContextSystem ContextSystem { get; internal set; }

        /// <summary>
        /// The uid of the context entering, entered or leaving, or 0 when there is none.
        /// </summary>
        public uint CurrentContextUid
        {
            get { return _currentContext != null ? _currentContext.Uid : 0U; }
        }

        /// <summary>
        /// The uid a back transition returns to, or 0. Setting 0 forgets every uid to go back to.
        /// </summary>
        public uint PreviousContextUid
        {
            get { return _history.Count > 0 ? _history[_history.Count - 1] : 0U; }
            set
            {
                if (value == 0U)
                {
                    _history.Clear();
                }
                else if (_history.Count > 0)
                {
                    _history[_history.Count - 1] = value;
                }
                else
                {
                    _history.Add(value);
                }
            }
        }

        /// <summary>
        /// The uid the current context is being left for, or 0 when it is not being left for one.
        /// </summary>
        public uint NextContextUid
        {
            get { return _nextContext != null ? _nextContext.Uid : 0U; }
        }

        public int PendingContextTransitionCount
        {
            get { return _pendingTransitions.Count; }
        }

        /// <summary>
        /// Registers a uid this manager can create. A preloaded uid is created at once.
        /// </summary>
        protected void RegisterContextUid(uint aContextUid, bool aPreload)
        {
            _registeredUids.Add(aContextUid);
            if (aPreload)
            {
                LoadContext(aContextUid);
            }
        }

        protected abstract GFContext CreateContext(uint aContextUid);

        /// <summary>
        /// Creates the context ahead of its first transition; it is kept until unloaded.
        /// </summary>
        public void LoadContext(uint aContextUid)
        {
            Load(aContextUid);
        }

        /// <summary>
        /// Drops a loaded context that is not in use, so the next transition creates it anew.
        /// </summary>
        public void UnloadContext(uint aContextUid)
        {
            GFContext context;
            if (_contexts.TryGetValue(aContextUid, out context) && context != _currentContext && context != _nextContext)
            {
                _contexts.Remove(aContextUid);
            }
        }

        /// <summary>
        /// The loaded context of that uid, or null.
        /// </summary>
        public GFContext Get(uint aContextUid)
        {
            GFContext context;
            _contexts.TryGetValue(aContextUid, out context);
            return context;
        }

        public ContextTransition RequestContextTransition(uint aContextUid, uint aTransitionId = 0U, object userData = null, bool stackCurrent = false)
        {
            return Request(new ContextTransition(AsyncTaskMgr, ContextTransition.Kind.eForward, aContextUid, aTransitionId, userData, stackCurrent));
        }

        /// <summary>
        /// The same request with the uid given as a manager's ContextUid value; a device given is
        /// passed on as the user data.
        /// </summary>
        public ContextTransition RequestContextTransition(Enum aContextUid, uint aTransitionId = 0U, object userData = null, bool stackCurrent = false, object device = null)
        {
            return RequestContextTransition(Convert.ToUInt32(aContextUid), aTransitionId, device ?? userData, stackCurrent);
        }

        /// <summary>
        /// Returns to the last stacked uid, or to aContextUid and past every uid stacked after it.
        /// </summary>
        public ContextTransition RequestContextBackTransition(uint aTransitionId = 0U, uint aContextUid = 0U, object userData = null)
        {
            return Request(new ContextTransition(AsyncTaskMgr, ContextTransition.Kind.eBack, aContextUid, aTransitionId, userData, false));
        }

        /// <summary>
        /// Leaves the current context without entering another.
        /// </summary>
        public ContextTransition RequestContextEnd()
        {
            return Request(new ContextTransition(AsyncTaskMgr, ContextTransition.Kind.eEnd, 0U, 0U, null, false));
        }

        private ContextTransition Request(ContextTransition aTransition)
        {
            _pendingTransitions.Enqueue(aTransition);
            return aTransition;
        }

        private GFContext Load(uint aContextUid)
        {
            GFContext context;
            if (!_contexts.TryGetValue(aContextUid, out context) && _registeredUids.Contains(aContextUid))
            {
                context = CreateContext(aContextUid);
                if (context != null)
                {
                    context.ContextMgr = this;
                    context.Uid = aContextUid;
                    _contexts.Add(aContextUid, context);
                }
            }
            return context;
        }

        internal GFContext CurrentContext
        {
            get { return _currentContext; }
        }

        internal void Update(float aDeltaTime)
        {
            // Starts the next pending transition once the current context is settled.
            if (_nextTransition == null && _pendingTransitions.Count > 0 &&
                (_currentContext == null || (_currentContext.EnterStatus == GFContextEnterStatus.eEntered && _currentContext.IsIdle)))
            {
                StartTransition(_pendingTransitions.Dequeue());
            }

            if (_currentContext != null)
            {
                _currentContext.Update(aDeltaTime);
                if (_currentContext.EnterStatus == GFContextEnterStatus.eEntered && _currentTransition != null)
                {
                    _currentTransition.EnterContextTask.TerminateTask(true);
                }
                if (_currentContext.EnterStatus == GFContextEnterStatus.eLeft)
                {
                    GFContext leftContext = _currentContext;
                    _currentContext = null;
                    if (_currentTransition != null)
                    {
                        _currentTransition.LeaveContextTask.TerminateTask(true);
                        _currentTransition = null;
                    }
                    if (_nextContext != null)
                    {
                        Enter(_nextContext, _nextTransition, leftContext);
                    }
                    else if (_nextTransition != null)
                    {
                        _nextTransition.LeaveContextTask.TerminateTask(false);
                    }
                    _nextContext = null;
                    _nextTransition = null;
                }
            }
        }

        private void StartTransition(ContextTransition aTransition)
        {
            uint fromUid = CurrentContextUid;
            uint targetUid = 0U;
            switch (aTransition.TransitionKind)
            {
                case ContextTransition.Kind.eForward:
                    targetUid = aTransition.ContextUid;
                    if (fromUid != 0U)
                    {
                        // Without stacking, only the context left now can be gone back to.
                        if (!aTransition.StackCurrent)
                        {
                            _history.Clear();
                        }
                        _history.Add(fromUid);
                    }
                    break;
                case ContextTransition.Kind.eBack:
                    while (_history.Count > 0 && targetUid == 0U)
                    {
                        uint uid = _history[_history.Count - 1];
                        _history.RemoveAt(_history.Count - 1);
                        if (aTransition.ContextUid == 0U || aTransition.ContextUid == uid)
                        {
                            targetUid = uid;
                        }
                    }
                    break;
            }

            aTransition.ContextUid = targetUid;
            GFContext target = targetUid != 0U ? Load(targetUid) : null;
            if (target == null)
            {
                // Nothing to enter: the transition ends the manager's current context.
                aTransition.EnterContextTask.TerminateTask(false);
            }

            if (_currentContext != null)
            {
                _nextTransition = aTransition;
                _nextContext = target;
                _currentContext.BeginLeave(target);
            }
            else if (target != null)
            {
                Enter(target, aTransition, null);
            }
            else
            {
                aTransition.LeaveContextTask.TerminateTask(false);
            }
        }

        private void Enter(GFContext aContext, ContextTransition aTransition, GFContext aPreviousContext)
        {
            _currentContext = aContext;
            _currentTransition = aTransition;
            aContext.UserData = aTransition.UserData;
            aContext.TransitionId = aTransition.TransitionId;
            aContext.BeginEnter(aPreviousContext, ContextSystem == null || ContextSystem.IsOnTop(this));
        }
    }
}
