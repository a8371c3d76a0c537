// Plain stand-in for the Unity engine API (UnityEngine): what the engine's serializer would do for scenes and
// prefabs: blank placeholders for unset serialized references, and Instantiate as a deep copy of a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, List<FieldInfo>> _cache = new Dictionary<Type, List<FieldInfo>>();

        internal static readonly Assembly StubAssembly = typeof(Object).Assembly;

        internal static bool IsEngineBase(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        /// <summary>The serialized fields declared by the game's own types in the chain of <paramref name="type"/>.</summary>
        internal static List<FieldInfo> GameFields(Type type)
        {
            List<FieldInfo> list;
            if (_cache.TryGetValue(type, out list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; !IsEngineBase(t); t = t.BaseType)
            {
                if (t.Assembly == StubAssembly) continue;
                foreach (FieldInfo f in t.GetFields(AnyInstance))
                {
                    if (IsSerialized(f)) list.Add(f);
                }
            }
            _cache[type] = list;
            return list;
        }

        /// <summary>The types the engine's serializer keeps: primitives, enums, strings, engine objects and structs,
        /// [Serializable] types, and one-dimensional arrays and Lists of those.</summary>
        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.Assembly == StubAssembly) return true;
            Type et = ElementType(t);
            if (et != null) return ElementType(et) == null && IsSerializableType(et);
            if (t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static bool IsObjectRefType(Type t)
        {
            return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
        }

        internal static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }
    }

    /// <summary>
    /// Blank placeholders for unset serialized references (what a scene or prefab would have set). A reference
    /// to a scene object gets a new child object; a field named like a prefab ("...Prefab...") gets a blank
    /// prefab instead: a template outside the scene (no Awake, no Update) that Instantiate copies.
    /// </summary>
    internal static class Placeholders
    {
        /// <summary>A placeholder's own references are filled once more, no further (prefab templates count as new).</summary>
        private const int MaxDepth = 2;

        /// <summary>One blank prefab per component type, like one asset referenced from many places.</summary>
        private static readonly Dictionary<Type, GameObject> _prefabs = new Dictionary<Type, GameObject>();

        internal static void Reset() { _prefabs.Clear(); }

        /// <summary>
        /// Unity leaves an unassigned GameObject or component reference null, while this stub fills
        /// it with a blank object or prefab of the field's type. Unity also leaves null slots of a
        /// serialized array null, and this stub fills them as well. The same filling runs again on
        /// each clone made by Instantiate.
        /// </summary>
        internal static void Fill(Component c, int depth)
        {
            if (depth >= MaxDepth || c.GetType().Assembly == SerializedFields.StubAssembly) return;
            FillFields(c, c, SerializedFields.GameFields(c.GetType()), "", depth);
        }

        /// <summary>Fills the serialized fields of a component, or of a plain [Serializable] object the component
        /// holds (the serializer makes those and fills them too).</summary>
        private static void FillFields(Component c, object target, List<FieldInfo> fields, string prefix, int depth)
        {
            foreach (FieldInfo f in fields)
            {
                Type ft = f.FieldType;
                object value = f.GetValue(target);
                string name = prefix + f.Name;
                if (SerializedFields.IsObjectRefType(ft))
                {
                    if ((Object)value != null) continue;
                    if (ft != typeof(GameObject) && (ft.IsAbstract || ft.IsInterface)) continue;
                    try
                    {
                        object placeholder = f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0
                            ? Prefab(name, ft)
                            : SceneObject(c, name, ft, depth);
                        f.SetValue(target, placeholder);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                    continue;
                }
                if (IsPlainSerializable(ft))
                {
                    if (value == null)
                    {
                        value = Activator.CreateInstance(ft, true);
                        f.SetValue(target, value);
                    }
                    FillFields(c, value, PlainFields(ft), name + ".", depth);
                    continue;
                }
                // The serializer never leaves a serialized array or List null: an empty one at least.
                Type et = SerializedFields.ElementType(ft);
                IList slots = value as IList;
                if (slots != null && et != null && typeof(Object).IsAssignableFrom(et) && (et == typeof(GameObject) || !(et.IsAbstract || et.IsInterface)))
                {
                    // An array of a known length (the game's data) whose slots the scene would have set:
                    // blank objects, or blank assets for the art (textures, materials ...).
                    for (int i = 0; i < slots.Count; i++)
                    {
                        if ((Object)slots[i] != null) continue;
                        slots[i] = SerializedFields.IsObjectRefType(et) ? SceneObject(c, name + i, et, depth) : AssetStore.Make(null, name + i, et);
                    }
                    continue;
                }
                if (slots != null && et != null && IsPlainSerializable(et))
                {
                    for (int i = 0; i < slots.Count; i++)
                    {
                        if (slots[i] != null) FillFields(c, slots[i], PlainFields(et), name + i + ".", depth);
                    }
                    continue;
                }
                if (value == null && et != null && SerializedFields.IsSerializableType(et))
                {
                    f.SetValue(target, ft.IsArray ? Array.CreateInstance(et, 0) : Activator.CreateInstance(ft));
                }
            }
        }

        private static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.Assembly != SerializedFields.StubAssembly
                && SerializedFields.ElementType(t) == null && t != typeof(string) && SerializedFields.IsSerializableType(t);
        }

        private static List<FieldInfo> PlainFields(Type t)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (SerializedFields.IsSerialized(f)) fields.Add(f);
            }
            return fields;
        }

        private static object SceneObject(Component owner, string name, Type type, int depth)
        {
            GameObject holder = new GameObject(name);
            holder._blank = true;
            holder.transform.SetParent(owner.transform, false);
            if (type == typeof(GameObject)) return holder;
            if (type == typeof(Transform)) return holder.transform;
            return Engine.AddComponent(holder, type, depth + 1);
        }

        private static object Prefab(string name, Type type)
        {
            if (type == typeof(GameObject)) return new GameObject(name, true);
            GameObject template;
            if (_prefabs.TryGetValue(type, out template) && template != null)
            {
                // Null while that prefab is still being made (a prefab that refers to its own kind).
                return type == typeof(Transform) ? (object)template.transform : template.GetComponent(type);
            }
            template = new GameObject(name, true);
            _prefabs[type] = template;
            if (type == typeof(Transform)) return template.transform;
            return Engine.AddComponent(template, type, 0);
        }
    }

    /// <summary>Object.Instantiate: a copy of an object; for a game object, of its whole hierarchy.</summary>
    internal static class Cloner
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly MethodInfo _memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp != null) go = comp.gameObject;
            if (go != null)
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                GameObject copy = CloneHierarchy(go, map, position, rotation);
                return comp != null ? map[comp] : copy;
            }
            Object clone = CloneAsset(original);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        private static Object CloneAsset(Object original)
        {
            Object clone = NewInstanceLike(original);
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            map[original] = clone;
            CopyFields(original, clone, map);
            clone._destroyed = false;
            if (clone is ScriptableObject && clone.GetType().Assembly != SerializedFields.StubAssembly)
            {
                Engine.CallMessage(clone, "Awake");
                Engine.CallMessage(clone, "OnEnable");
            }
            return clone;
        }

        private static Object NewInstanceLike(Object original)
        {
            Type type = original.GetType();
            if (type.Assembly == SerializedFields.StubAssembly)
            {
                Object shallow = (Object)_memberwiseClone.Invoke(original, null);
                shallow.AssignNewInstanceId();
                return shallow;
            }
            return Engine.CreateObject(type);
        }

        private static GameObject CloneHierarchy(GameObject root, Dictionary<Object, Object> map, Vector3? position, Quaternion? rotation)
        {
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyObjects(root, null, map, pairs);
            copy.name = root.name + "(Clone)";
            copy.transform.localPosition = position ?? root.transform.position;
            copy.transform.localRotation = rotation ?? root.transform.rotation;
            copy.transform.localScale = root.transform.lossyScale;

            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                CopyFields(p.Key, p.Value, map);
                p.Value.OnCloned(p.Key);
            }
            // The copy enters the scene inactive, then is switched on so Awake/OnEnable run in hierarchy order.
            bool active = copy._activeSelf;
            copy._activeSelf = false;
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                Engine.AttachComponent((GameObject)map[p.Key.gameObject], p.Value);
            }
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                Placeholders.Fill(p.Value, p.Value._placeholderDepth);
            }
            if (active) copy.SetActive(true);
            return copy;
        }

        private static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.hideFlags = source.hideFlags;
            copy._activeSelf = source._activeSelf;
            copy._blank = source._blank;
            if (parent != null)
            {
                copy.transform.DetachSilently();
                copy.transform.AttachChildSilently(parent);
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source._components)
            {
                if (c is Transform || c._destroyed) continue;
                Component cc = (Component)NewInstanceLike(c);
                cc._destroyed = false;
                cc.ResetForClone();
                cc._placeholderDepth = c._placeholderDepth;
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in source.transform.ChildList)
            {
                if (!child._destroyed) CopyObjects(child.gameObject, copy.transform, map, pairs);
            }
            return copy;
        }

        /// <summary>Copies the fields of one object into its clone: every field of the engine's and libraries'
        /// types, the serialized fields of the game's types (deep copies of lists and serializable data),
        /// with references into the copied hierarchy pointed at the copies.</summary>
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); !SerializedFields.IsEngineBase(t); t = t.BaseType)
            {
                bool library = t.Assembly == SerializedFields.StubAssembly;
                foreach (FieldInfo f in t.GetFields(AnyInstance))
                {
                    if (f.IsStatic || f.IsLiteral) continue;
                    if (library)
                    {
                        f.SetValue(target, CopyValue(f.GetValue(source), map, false, 0));
                    }
                    else if (SerializedFields.IsSerialized(f) && SerializedFields.IsSerializableType(f.FieldType))
                    {
                        f.SetValue(target, CopyValue(f.GetValue(source), map, true, 0));
                    }
                }
            }
            Behaviour sb = source as Behaviour;
            if (sb != null) ((Behaviour)target)._enabled = sb._enabled;
            Object so = source as Object;
            if (so != null && !(so is Component)) ((Object)target).name = so.name;
            if (so != null) ((Object)target).hideFlags = so.hideFlags;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, bool deep, int level)
        {
            if (value == null || level > 16) return value;
            Object o = value as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (value is string || value is Delegate) return value;
            // A delegate to a script of the copied hierarchy calls the copy's script.
            EventDelegate del = value as EventDelegate;
            Object delTarget;
            if (del != null && del.target != null && map.TryGetValue(del.target, out delTarget))
            {
                return del.Retarget((MonoBehaviour)delTarget);
            }
            Type type = value.GetType();
            if (type.IsArray)
            {
                Array src = (Array)value;
                // A multidimensional array is carried over here as a shallow Array.Clone, unlike
                // Unity, whose serializer keeps no multidimensional arrays, so Instantiate there
                // does not transfer them.
                if (src.Rank != 1) return src.Clone();
                Array dst = Array.CreateInstance(type.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map, deep, level + 1), i);
                return dst;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList dst = (IList)Activator.CreateInstance(type);
                foreach (object item in src) dst.Add(CopyValue(item, map, deep, level + 1));
                return dst;
            }
            if (deep && !type.IsPrimitive && !type.IsEnum && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly
                && type.Assembly != SerializedFields.StubAssembly)
            {
                // MemberwiseClone copies every field of a [Serializable] object, including
                // non-serialized ones, unlike Unity's Instantiate, which transfers only serialized
                // data to the copy.
                object copy = type.IsValueType ? value : _memberwiseClone.Invoke(value, null);
                if (type.IsValueType) return value;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(AnyInstance))
                    {
                        if (f.IsStatic || f.IsLiteral || f.FieldType.IsPrimitive || f.FieldType.IsEnum) continue;
                        f.SetValue(copy, CopyValue(f.GetValue(value), map, true, level + 1));
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
