using UnityEngine;

namespace Game
{
    /// <summary>
    /// The home run sequence camera's placement: world position, Euler rotation (degrees) and field
    /// of view. The default looks at home plate from the first-base side.
    /// </summary>
    public class HomeRunSequenceCameraConstants : ScriptableObject
    {
        public Vector3 PositionXYZ { get { return _positionXYZ; } }
        public Vector3 RotationXYZ { get { return _rotationXYZ; } }
        public float FieldOfView { get { return _fieldOfView; } }

        /* private attributes */
        [SerializeField] private Vector3 _positionXYZ = new Vector3(12.0f, 3.0f, -4.0f);
        [SerializeField] private Vector3 _rotationXYZ = new Vector3(8.0f, -70.0f, 0.0f);
        [SerializeField] private float _fieldOfView = 35.0f;
    }
}
