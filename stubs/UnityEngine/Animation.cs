// Plain stand-in for the Unity engine API (UnityEngine): Animator (Mecanim), legacy Animation and AnimationCurve.
// No pose is computed: an Animator keeps its parameters and the state last played on each layer; one with a
// controller (states, conditions, events) steps through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// An animator controller, read from a ".controller" file (JSON): its states, each entered when its
    /// conditions on the parameters hold (from any state), lasting `length` seconds, sending its events
    /// (a method of the animator's object, with an int, float or string) at their times and going on to
    /// `next` at its end. A controller with no states is a blank one.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        [Serializable]
        public class State
        {
            public string name;
            public string tag;
            public float length = 1f;
            public bool loop;
            public string next;
            /// <summary>The clip's root motion, applied to the animator's object while applyRootMotion is set: a
            /// forward speed (m/s, times the float parameter rootSpeedParameter when one is named) and a turn about
            /// the vertical (the degrees held by the float parameter rootTurnParameter, over the state's length).</summary>
            public float rootSpeed;
            public string rootSpeedParameter;
            public string rootTurnParameter;
            public List<Condition> when = new List<Condition>();
            public List<Event> events = new List<Event>();
        }

        /// <summary>An int parameter equal to `equals`, or a bool or trigger that is set.</summary>
        [Serializable]
        public class Condition
        {
            public string parameter;
            public int equals;
        }

        [Serializable]
        public class Event
        {
            public float time;
            public string function;
            public int intParameter;
            public float floatParameter;
            public string stringParameter;
        }

        public List<State> states = new List<State>();

        internal State Find(string name) { return states.Find(st => st.name == name); }
    }

    public sealed class AnimationClip : Object
    {
        private readonly List<AnimationEvent> _events = new List<AnimationEvent>();

        public float length { get; set; } = 1f;
        public AnimationEvent[] events { get { return _events.ToArray(); } }
        public void AddEvent(AnimationEvent evt) { _events.Add(evt); }
    }

    public struct AnimationInfo
    {
        public AnimationClip clip { get; set; }
        public float weight { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal string _name;
        internal int _fullPathHash;
        internal int _shortNameHash;
        internal float _startTime;
        internal float _speed;
        internal int _tagHash;
        internal float _length;

        public int nameHash { get { return _fullPathHash; } }
        public int tagHash { get { return _tagHash; } }
        public float length { get { return _length > 0f ? _length : 1f; } }
        public float speed { get { return _speed; } }

        /// <summary>Seconds in the state over its length (1 s unless its controller says), advancing with Time.time and the animator's speed.</summary>
        public float normalizedTime { get { return _name == null && _fullPathHash == 0 ? 0f : (Time.time - _startTime) * _speed / length; } }

        /// <summary>Matches the state name alone or as "Layer.State".</summary>
        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == _fullPathHash || h == _shortNameHash;
        }

    }

    public sealed class Animator : Behaviour
    {
        private Dictionary<int, object> _parameters = new Dictionary<int, object>();
        private Dictionary<int, float> _layerWeights = new Dictionary<int, float>();
        private Dictionary<int, AnimatorStateInfo> _states = new Dictionary<int, AnimatorStateInfo>();
        private float _speed = 1f;

        private static readonly List<Animator> _driven = new List<Animator>();
        private RuntimeAnimatorController _controller;
        private RuntimeAnimatorController.State _state;
        /// <summary>The parameters written since the last step: a state is entered when a write makes its conditions hold.</summary>
        private HashSet<int> _changed = new HashSet<int>();
        private float _stateTime;
        private AnimatorStateInfo _next;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return _controller; }
            set
            {
                _controller = value;
                _state = null;
                if (value != null && value.states.Count > 0)
                {
                    if (!_driven.Contains(this)) _driven.Add(this);
                    EnterControllerState(value.states[0]);
                }
            }
        }

        internal void Restart()
        {
            if (_controller != null && _controller.states.Count > 0) EnterControllerState(_controller.states[0]);
        }

        /// <summary>Steps every animator that has a controller: the engine calls it each frame after Update.</summary>
        internal static void StepAll(float deltaTime)
        {
            foreach (Animator a in _driven.ToArray())
            {
                if (a == null) { _driven.Remove(a); continue; }
                if (a.enabled && a.gameObject.activeInHierarchy) a.Step(deltaTime * a._speed);
            }
        }

        private void Step(float deltaTime)
        {
            _next = new AnimatorStateInfo();
            foreach (RuntimeAnimatorController.State candidate in _controller.states)
            {
                if (candidate != _state && candidate.when.Count > 0 && candidate.when.Exists(c => _changed.Contains(StringToHash(c.parameter))) && candidate.when.TrueForAll(Holds))
                {
                    foreach (RuntimeAnimatorController.Condition c in candidate.when)
                    {
                        if (Get<object>(StringToHash(c.parameter), null) is bool) _parameters[StringToHash(c.parameter)] = false;
                    }
                    EnterControllerState(candidate);
                    _next = _states[0];
                    break;
                }
            }
            _changed.Clear();
            if (_state == null) return;
            float before = _stateTime;
            _stateTime += deltaTime;
            foreach (RuntimeAnimatorController.Event e in _state.events)
            {
                if ((e.time > before || before == 0f && e.time == 0f) && e.time <= _stateTime) Send(e);
            }
            if (applyRootMotion) ApplyRootMotion(_state, deltaTime);
            if (_stateTime >= _state.length)
            {
                if (_state.loop) _stateTime -= _state.length;
                else if (_state.next != null)
                {
                    EnterControllerState(_controller.Find(_state.next));
                    _next = _states[0];
                }
            }
        }

        private void ApplyRootMotion(RuntimeAnimatorController.State state, float deltaTime)
        {
            float forward = state.rootSpeed * (state.rootSpeedParameter != null ? Get(StringToHash(state.rootSpeedParameter), 0f) : 1f);
            if (forward != 0f) transform.position += transform.forward * (forward * deltaTime);
            if (state.rootTurnParameter != null && state.length > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(Get(StringToHash(state.rootTurnParameter), 0f) * deltaTime / state.length, Vector3.up) * transform.rotation;
            }
        }

        private bool Holds(RuntimeAnimatorController.Condition c)
        {
            object v = Get<object>(StringToHash(c.parameter), null);
            return v is int ? (int)v == c.equals : v is bool && (bool)v;
        }

        private void Send(RuntimeAnimatorController.Event e)
        {
            // The receiver gets the event itself, or its parameter when it takes one of that type.
            AnimationEvent argument = new AnimationEvent { time = e.time, functionName = e.function, intParameter = e.intParameter, floatParameter = e.floatParameter, stringParameter = e.stringParameter };
            gameObject.SendMessage(e.function, argument, SendMessageOptions.DontRequireReceiver);
        }

        private void EnterControllerState(RuntimeAnimatorController.State state)
        {
            if (state == null) return;
            _state = state;
            _stateTime = 0f;
            SetStateInfo(state.name, 0, 0, 0f);
            AnimatorStateInfo info = _states[0];
            info._tagHash = state.tag != null ? StringToHash(state.tag) : 0;
            info._length = state.length;
            _states[0] = info;
        }
        public bool applyRootMotion { get; set; }
        /// <summary>
        /// In this stub the culling mode is only stored and never stops an animator from stepping.
        /// Unity uses it to decide whether an animator that is off screen keeps updating.
        /// </summary>
        public AnimatorCullingMode cullingMode { get; set; }
        public Vector3 lookAtPosition { get; private set; }
        public float lookAtWeight { get; private set; }

        public float speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        /// <summary>CRC-32 of the name, as the engine hashes state and parameter names.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        private T Get<T>(int id, T fallback)
        {
            object v;
            return _parameters.TryGetValue(id, out v) && v is T ? (T)v : fallback;
        }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { _parameters[id] = value; _changed.Add(id); }
        /// <summary>
        /// dampTime and deltaTime are ignored in this stub, so the value is set at once. Unity's
        /// Animator moves the parameter toward the value over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public void SetFloat(int id, float value, float dampTime, float deltaTime) { SetFloat(id, value); }
        public float GetFloat(string name) { return Get(StringToHash(name), 0f); }
        public float GetFloat(int id) { return Get(id, 0f); }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { _parameters[id] = value; _changed.Add(id); }
        public bool GetBool(string name) { return Get(StringToHash(name), false); }
        public bool GetBool(int id) { return Get(id, false); }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { _parameters[id] = value; _changed.Add(id); }
        public int GetInteger(string name) { return Get(StringToHash(name), 0); }
        public int GetInteger(int id) { return Get(id, 0); }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { _parameters[id] = true; _changed.Add(id); }
        public void ResetTrigger(string name) { _parameters[StringToHash(name)] = false; }
        public void ResetTrigger(int id) { _parameters[id] = false; }

        public void SetLayerWeight(int layerIndex, float weight) { _layerWeights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex)
        {
            float w;
            return _layerWeights.TryGetValue(layerIndex, out w) ? w : (layerIndex == 0 ? 1f : 0f);
        }
        /// <summary>
        /// In this stub the name comes from the index alone: "Base Layer" for 0, otherwise "Layer "
        /// plus the index. Unity returns the name the layer has in the controller.
        /// </summary>
        public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex; }

        public void SetLookAtPosition(Vector3 lookAtPosition) { this.lookAtPosition = lookAtPosition; }
        public void SetLookAtWeight(float weight) { lookAtWeight = weight; }
        /// <summary>
        /// Only the overall weight is kept in this stub, and the body, head, eyes and clamp weights
        /// are dropped. Unity applies each of them to look-at IK.
        /// </summary>
        public void SetLookAtWeight(float weight, float bodyWeight) { lookAtWeight = weight; }
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight) { lookAtWeight = weight; }
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight) { lookAtWeight = weight; }
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) { lookAtWeight = weight; }

        private void Enter(string stateName, int hash, int layer, float normalizedTime)
        {
            RuntimeAnimatorController.State played = _controller == null || layer > 0 ? null : _controller.states.Find(st =>
                stateName != null ? stateName == st.name || stateName.EndsWith("." + st.name) : hash == StringToHash(st.name) || hash == StringToHash("Base Layer." + st.name));
            if (played != null && played != _state)
            {
                EnterControllerState(played);
                return;
            }
            SetStateInfo(stateName, hash, layer, normalizedTime);
        }

        private void SetStateInfo(string stateName, int hash, int layer, float normalizedTime)
        {
            if (layer < 0) layer = 0;
            AnimatorStateInfo info = new AnimatorStateInfo();
            info._name = stateName;
            info._speed = _speed;
            if (stateName != null)
            {
                string shortName = stateName;
                int dot = stateName.LastIndexOf('.');
                if (dot >= 0) shortName = stateName.Substring(dot + 1);
                info._shortNameHash = StringToHash(shortName);
                info._fullPathHash = dot >= 0 ? StringToHash(stateName) : StringToHash(GetLayerName(layer) + "." + shortName);
            }
            else
            {
                info._shortNameHash = hash;
                info._fullPathHash = hash;
            }
            float start = float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime;
            info._startTime = Time.time - (info._speed != 0f ? start / info._speed : 0f);
            _states[layer] = info;
        }

        /// <summary>Play and CrossFade on the base layer enter the controller's state of that name or hash, if any.</summary>
        private void EnterByCode(string stateName, int hash, int layer, float normalizedTime)
        {
            Enter(stateName, hash, layer, normalizedTime);
            if (_controller == null || layer > 0) return;
            AnimatorStateInfo entered = _states[0];
            RuntimeAnimatorController.State state = _controller.states.Find(st =>
            {
                int dot = st.name.LastIndexOf('.');
                int full = dot >= 0 ? StringToHash(st.name) : StringToHash(GetLayerName(0) + "." + st.name);
                return full == entered._fullPathHash || StringToHash(st.name.Substring(dot + 1)) == entered._shortNameHash;
            });
            if (state == null) return;
            _state = state;
            _stateTime = 0f;
            entered._tagHash = state.tag != null ? StringToHash(state.tag) : 0;
            entered._length = state.length;
            _states[0] = entered;
        }

        public void Play(string stateName) { EnterByCode(stateName, 0, 0, 0f); }
        public void Play(string stateName, int layer) { EnterByCode(stateName, 0, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { EnterByCode(stateName, 0, layer, normalizedTime); }
        public void Play(int stateNameHash) { EnterByCode(null, stateNameHash, 0, 0f); }
        public void Play(int stateNameHash, int layer) { EnterByCode(null, stateNameHash, layer, 0f); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { EnterByCode(null, stateNameHash, layer, normalizedTime); }
        /// <summary>
        /// transitionDuration is ignored in this stub, so the state is entered at once with no
        /// blend. Unity blends from the current state over that duration.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { EnterByCode(stateName, 0, 0, 0f); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { EnterByCode(stateName, 0, layer, 0f); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { EnterByCode(stateName, 0, layer, normalizedTime); }
        public void CrossFade(int stateNameHash, float transitionDuration) { EnterByCode(null, stateNameHash, 0, 0f); }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer) { EnterByCode(null, stateNameHash, layer, 0f); }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime) { EnterByCode(null, stateNameHash, layer, normalizedTime); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info;
            return _states.TryGetValue(layerIndex, out info) ? info : new AnimatorStateInfo { _speed = _speed };
        }

        /// <summary>
        /// Transitions finish at once: the state the controller last moved to is the next state
        /// until its following step (a one-frame transition); otherwise there is none.
        /// </summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return layerIndex == 0 ? _next : new AnimatorStateInfo(); }

        public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex)
        {
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(layerIndex);
            if (info._name == null && info._fullPathHash == 0) return new AnimationInfo[0];
            return new[] { new AnimationInfo { clip = new AnimationClip { name = info._name ?? info._fullPathHash.ToString() }, weight = 1f } };
        }



        internal override void OnCloned(Component original)
        {
            _parameters = new Dictionary<int, object>(_parameters);
            _layerWeights = new Dictionary<int, float>(_layerWeights);
            _states = new Dictionary<int, AnimatorStateInfo>(_states);
            _changed = new HashSet<int>(_changed);
            // A copy of an animator with a controller runs it too.
            if (_controller != null && _controller.states.Count > 0 && !_driven.Contains(this)) _driven.Add(this);
        }
    }

    /// <summary>Legacy animation: Play/Stop switch the playing clip by name. The default clip, when set, plays
    /// for its length and sends its events (a method of the object, with the event's parameter) at their times.</summary>
    public sealed class Animation : Behaviour
    {
        private static readonly List<Animation> _playingAnimations = new List<Animation>();
        private string _playing;
        private float _time;

        public AnimationClip clip { get; set; }
        public bool isPlaying { get { return _playing != null; } }

        public bool Play() { return Play("default"); }
        /// <summary>
        /// In this stub Play always returns true and only stores the name, and only a set clip is
        /// stepped. Unity returns false when no clip of that name can be played.
        /// </summary>
        public bool Play(string animation)
        {
            _playing = animation;
            _time = 0f;
            if (clip != null && !_playingAnimations.Contains(this)) _playingAnimations.Add(this);
            return true;
        }

        public bool IsPlaying(string name) { return _playing == name; }
        public void Stop() { _playing = null; }
        public void Stop(string name) { if (_playing == name) _playing = null; }

        /// <summary>Steps every playing clip: the engine calls it each frame after Update.</summary>
        internal static void StepAll(float deltaTime)
        {
            foreach (Animation a in _playingAnimations.ToArray())
            {
                if (a == null || a._playing == null || a.clip == null) { _playingAnimations.Remove(a); continue; }
                if (!a.enabled || !a.gameObject.activeInHierarchy) continue;
                float before = a._time;
                a._time += deltaTime;
                foreach (AnimationEvent e in a.clip.events)
                {
                    if (e.time >= before && e.time < a._time || before == 0f && e.time == 0f)
                    {
                        // In this stub the argument is picked from the event's own values: the
                        // string if there is one, else a non-zero float, else the int. Unity picks
                        // it from the parameter type of the receiving method.
                        object argument = e.stringParameter != null ? e.stringParameter : e.floatParameter != 0f ? (object)e.floatParameter : e.intParameter;
                        a.gameObject.SendMessage(e.functionName, argument, SendMessageOptions.DontRequireReceiver);
                    }
                }
                if (a._time >= a.clip.length)
                {
                    a._playing = null;
                    _playingAnimations.Remove(a);
                }
            }
        }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    /// <summary>Hermite curve through its keys (clamped outside them).</summary>
    [Serializable]
    public sealed class AnimationCurve
    {
        private Keyframe[] _keys;

        public AnimationCurve() { _keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return (Keyframe[])_keys.Clone(); }
            set
            {
                _keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
            }
        }



        public float Evaluate(float time)
        {
            if (_keys.Length == 0) return 0f;
            if (_keys.Length == 1 || time <= _keys[0].time) return _keys[0].value;
            Keyframe last = _keys[_keys.Length - 1];
            if (time >= last.time) return last.value;
            int i = 1;
            while (_keys[i].time < time) i++;
            Keyframe k0 = _keys[i - 1], k1 = _keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            float t = (time - k0.time) / dt;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            if (float.IsInfinity(m0) || float.IsInfinity(m1)) return k0.value;
            float t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * m0 + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * m1;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }

    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public float floatParameter { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public int intParameter { get; set; }
    }
}
