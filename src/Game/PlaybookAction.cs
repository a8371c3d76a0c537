using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// One playbook action: move to a base or a spot, cover a base, be the cutoff, or back up
    /// another fielder. Only the fields of the action's type are read.
    /// </summary>
    [Serializable]
    public class PlaybookAction
    {
        [SerializeField] private ActionTypes _actionType;

        [SerializeField] private bool _isUsingBaseToMove;
        [SerializeField] private eThrowLocation _baseToMove = eThrowLocation.ke_None;
        [SerializeField] private Vector3 _moveTarget;

        [SerializeField] private eBaseType _coverLocation = eBaseType.ke_None;
        [SerializeField] private float _coverDistance;

        [SerializeField] private eBaseType _cutoffBase = eBaseType.ke_None;
        [SerializeField] private float _cutoffDistance;

        [SerializeField] private eDefensePosition _fielderToSupport = eDefensePosition.ke_None;
        [SerializeField] private float _distanceFromSupport;

        public ActionTypes ActionType { get { return _actionType; } }

        /// <summary>
        /// MoveTo heads for BaseToMove when set, else for MoveTarget.
        /// </summary>
        public bool IsUsingBaseToMove { get { return _isUsingBaseToMove; } }
        public eThrowLocation BaseToMove { get { return _baseToMove; } }
        public Vector3 MoveTarget { get { return _moveTarget; } }

        public eBaseType CoverLocation { get { return _coverLocation; } }
        public float CoverDistance { get { return _coverDistance; } }

        public eBaseType CutoffBase { get { return _cutoffBase; } }
        public float CutoffDistance { get { return _cutoffDistance; } }

        public eDefensePosition FielderToSupport { get { return _fielderToSupport; } }
        public float DistanceFromSupport { get { return _distanceFromSupport; } }
    }
}
