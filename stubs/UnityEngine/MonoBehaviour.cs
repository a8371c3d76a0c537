// Plain stand-in for the Unity engine API (UnityEngine): MonoBehaviour (the game's scripts), coroutines,
// yield instructions and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awakeCalled;
        internal bool _startCalled;
        internal bool _onEnableCalled;


        internal override void ResetForClone()
        {
            base.ResetForClone();
            _awakeCalled = false;
            _startCalled = false;
            _onEnableCalled = false;
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Engine.CallForEnumerator(this, methodName, value);
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName, null, null); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, null, routine, null); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, null, null, routine); }
        public void StopAllCoroutines() { Engine.StopAllCoroutines(this); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return Engine.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { }

        public static ScriptableObject CreateInstance(string className)
        {
            Type type = Engine.FindTypeByName(className);
            return type == null ? null : CreateInstance(type);
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = string.Empty;
            Engine.CallMessage(so, "Awake");
            Engine.CallMessage(so, "OnEnable");
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _root;
        internal string _methodName;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _done;
        internal object _waitingOn;
        internal int _yieldFrame;
        internal float _resumeTime;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool _isDone;
        internal int _doneFrame = -1;

        public bool isDone { get { return _isDone; } }
        /// <summary>
        /// Progress here is 0 until completion and then 1, whereas Unity reports intermediate
        /// values while the operation runs.
        /// </summary>
        public float progress { get { return _isDone ? 1f : 0f; } }
        /// <summary>
        /// Priority is only stored in this stub, whereas Unity uses it to order pending
        /// asynchronous operations.
        /// </summary>
        public int priority { get; set; }

        internal void Complete()
        {
            _isDone = true;
            _doneFrame = Time.frameCount;
        }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        internal Object _asset;

        public Object asset { get { return _asset; } }
    }
}
