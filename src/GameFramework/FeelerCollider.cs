using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// A feeler cast forward from its object each frame. When it touches the fence within
    /// FeelerLength, SteerForce pushes away along the hit normal, stronger the closer the hit.
    /// </summary>
    public class FeelerCollider : MonoBehaviour
    {
        [SerializeField] private float _feelerLength = 2.0f;

        public float FeelerLength
        {
            get { return _feelerLength; }
        }

        public bool Colliding { get; private set; }

        /// <summary>
        /// Distance to the touched collider, or FeelerLength when nothing is touched.
        /// </summary>
        public float CollisionDistance { get; private set; }

        public Vector3 SteerForce { get; private set; }

        private void Update()
        {
            RaycastHit hit;
            if (Physics.Raycast(transform.position, transform.forward, out hit, _feelerLength, 1 << LayerMask.NameToLayer("Fence")))
            {
                Colliding = true;
                CollisionDistance = hit.distance;
                SteerForce = hit.normal * (1.0f - hit.distance / _feelerLength);
            }
            else
            {
                Colliding = false;
                CollisionDistance = _feelerLength;
                SteerForce = Vector3.zero;
            }
        }
    }
}
