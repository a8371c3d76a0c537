using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Small helpers for object hierarchies and values.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Parents the object to the target and puts it on the target's origin; a null target
        /// detaches it.
        /// </summary>
        public static void AttachObjectToTarget(Transform obj, Transform target)
        {
            obj.parent = target;

            if (target != null)
            {
                obj.localPosition = Vector3.zero;
                obj.localRotation = Quaternion.identity;
            }
        }

        /// <summary>
        /// Instantiates the prefab and attaches the copy to the parent.
        /// </summary>
        public static T CreateAndAttachToObject<T>(T prefab, Transform parent) where T : Component
        {
            T instance = (T)UnityEngine.Object.Instantiate(prefab);
            AttachObjectToTarget(instance.transform, parent);
            return instance;
        }

        /// <summary>
        /// Runs the action on every component of type T on the object and its children.
        /// </summary>
        public static void CallOnChildren<T>(Transform root, Action<T> action) where T : Component
        {
            foreach (T component in root.GetComponentsInChildren<T>(true))
            {
                action(component);
            }
        }

        /// <summary>
        /// Shows or hides every renderer of the object and its children.
        /// </summary>
        public static void EnableRender(Transform root, bool enable)
        {
            CallOnChildren<Renderer>(root, r => r.enabled = enable);
        }

        /// <summary>
        /// Puts the object and its children on the named layer.
        /// </summary>
        public static void SetRenderLayer(this Transform root, string layerName)
        {
            int layer = LayerMask.NameToLayer(layerName);
            CallOnChildren<Transform>(root, t => t.gameObject.layer = layer);
        }

        public static void Swap<T>(ref T a, ref T b)
        {
            T temp = a;
            a = b;
            b = temp;
        }

        public static byte[] GetBytes(string text)
        {
            return System.Text.Encoding.UTF8.GetBytes(text);
        }

        /// <summary>
        /// part / whole clamped to [0, 1]; 1 when whole is not positive.
        /// </summary>
        public static float ToClampedPercent(float part, float whole)
        {
            if (whole <= 0.0f)
            {
                return 1.0f;
            }

            return Mathf.Clamp01(part / whole);
        }
    }
}
