using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// A camera zone: the field of view, offset and limits a Sellaria_Camera moves to, over the
    /// transition time, when the zone is entered.
    /// </summary>
    public class Zone_Camera : MonoBehaviour
    {
        [SerializeField] private float _transitionTime = 1.0f;
        [SerializeField] private float _fov = 60.0f;
        [SerializeField] private Vector3 _offset = Vector3.zero;
        [SerializeField] private Sellaria_Camera.CameraBoundaries _cameraBoundaries = new Sellaria_Camera.CameraBoundaries();

        public float GetTransitionTime()
        {
            return _transitionTime;
        }

        public float GetFOV()
        {
            return _fov;
        }

        public Vector3 GetOffset()
        {
            return _offset;
        }

        public Sellaria_Camera.CameraBoundaries GetCameraBoundaries()
        {
            return _cameraBoundaries;
        }
    }
}
