using UnityEngine;

namespace Game
{
    /// <summary>
    /// A place on the field the ball can be thrown to (a base, the cutoff spot, the pitch-out
    /// spot); FieldingPosition is where the receiving fielder stands.
    /// </summary>
    public class ThrowLocation : MonoBehaviour
    {
        [SerializeField]
        private eThrowLocation _type = eThrowLocation.ke_None;

        [SerializeField]
        private Vector3 _fieldingPosition;

        public eThrowLocation Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public Vector3 FieldingPosition
        {
            get { return _fieldingPosition; }
            protected set { _fieldingPosition = value; }
        }
    }
}
