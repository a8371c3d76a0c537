using UnityEngine;

namespace Game
{
    /// <summary>
    /// A fixed camera's placement: local position, orientation and field of view (degrees). The
    /// default is a view from behind home plate towards the mound.
    /// </summary>
    public class AdjustableCameraConstants : ScriptableObject
    {
        public Vector3 Position { get { return _position; } }
        public Quaternion Orienation { get { return Quaternion.Euler(_orientationEuler); } }
        public float FieldOfView { get { return _fieldOfView; } }

        /* private attributes */
        [SerializeField] private Vector3 _position = new Vector3(-5.0f, 2.5f, -5.0f);
        [SerializeField] private Vector3 _orientationEuler = new Vector3(8.0f, 45.0f, 0.0f);
        [SerializeField] private float _fieldOfView = 30.0f;
    }
}
