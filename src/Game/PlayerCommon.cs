/*
 * Holds look-at weights edited in the inspector, with defaults of 1.0 global, 0.2 body, 0.8 head
 * and 0.5 restraint, and exposes them as read-only properties.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

namespace Game
{
    public class PlayerCommon : MonoBehaviour
    {
	    [SerializeField]
	    private float _lookAtGlobalWeight			= 1.0f;
	
	    [SerializeField]
	    private float _lookAtBodyWeight			= 0.2f;
	
	    [SerializeField]
	    private float _lookAtHeadWeight			= 0.8f;
	
	    [SerializeField]
	    private float _lookAtRestraint			= 0.5f;

		public float LookAtGlobalWeight { get { return _lookAtGlobalWeight; } }
		public float LookAtBodyWeight { get { return _lookAtBodyWeight; } }
		public float LookAtHeadWeight { get { return _lookAtHeadWeight; } }
		public float LookAtRestraint { get { return _lookAtRestraint; } }
    }
}
