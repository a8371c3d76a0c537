/*
 * Exposes a Material assigned in the Inspector through a read-only property.
 */
using UnityEngine;

namespace GameFramework
{
    public class MaterialRef : MonoBehaviour
    {
        [SerializeField] private Material _material = null;
        public Material Material { get { return _material; } }
    }
}
