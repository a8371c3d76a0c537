// Plain stand-in for the Unity engine API (UnityEngine): the base of every engine object, with destroy,
// instantiate and find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextInstanceId = 1;
        private int _instanceId;
        private string _name = string.Empty;
        internal bool _destroyed;

        public Object()
        {
            _instanceId = _nextInstanceId++;
        }

        public virtual string name
        {
            get { return _name; }
            set { _name = value ?? string.Empty; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return _instanceId; }

        internal void AssignNewInstanceId()
        {
            _instanceId = _nextInstanceId++;
            if (_name == null) _name = string.Empty;
        }

        public override int GetHashCode() { return _instanceId; }
        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object)) return false;
            return CompareBaseObjects(this, o);
        }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        private static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o._destroyed; }

        private static bool CompareBaseObjects(Object a, Object b)
        {
            bool aNull = !IsAlive(a), bNull = !IsAlive(b);
            if (aNull && bNull) return true;
            if (aNull || bNull) return false;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
        public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
        public static implicit operator bool(Object exists) { return IsAlive(exists); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored, so any live object is destroyed. Unity refuses to
        /// destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj)) return;
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go != null) go.transform.root.gameObject._dontDestroyOnLoad = true;
        }

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, position, rotation);
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, null); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindObjects(type)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjects(type).ToArray(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<Object> found = Engine.FindObjects(typeof(T));
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++) result[i] = (T)found[i];
            return result;
        }
    }
}
