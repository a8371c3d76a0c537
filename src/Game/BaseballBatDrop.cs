/*
 * Drives a physics-simulated bat that stays hidden and weightless until Drop places it at a
 * transform and launches it. The impulse force and torque come from a serialized table indexed by
 * the drop id. Reset hides it again and puts the rigidbody to sleep so it can be reused, and
 * destruction is reported to the player factory.
 */
using UnityEngine;

namespace Game
{
	public class BaseballBatDrop : Sellaria_GameObject
	{
		#region Members

		[SerializeField] private BatDropData[] _batDropData;

		[SerializeField] private Renderer _renderer;
		[SerializeField] private Rigidbody _rigidBody;
		[SerializeField] private CapsuleCollider _collider;

		#endregion // Members

		#region MonoBehaviour Functions

		/// <summary>
		/// Gravity is disabled here so the hidden bat does not fall before Drop. The collider is
		/// left as it is in the asset until Drop or Reset sets it.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			_renderer.enabled = false;
			_rigidBody.useGravity = false;
		}

		#endregion // MonoBehaviour Functions

		#region Helpful public functions

		public void Drop( Transform location, int dropId )
		{
			//Set position and rotation to that of location transform
			Transform.position = location.position;
			Transform.rotation = location.rotation;

			_renderer.enabled = true;
			_collider.enabled = true;
			_rigidBody.useGravity = true;

			// An id beyond the last table entry logs an error, but the bat still appears and falls
			// under gravity alone.
			if ( dropId > _batDropData.Length - 1 )
			{
				Debug.LogError( "BatDrop id " + dropId + " invalid. Dropping bat with no force." );
			}
			else
			{
				BatDropData data = _batDropData[dropId];

				//Add force
				_rigidBody.AddForce( data.ForceDir * data.ForceSpeed, ForceMode.Impulse );

				//Add torque
				_rigidBody.AddTorque( data.TorqueDir * data.TorqueSpeed, ForceMode.Impulse );
			}
		}

		public void Reset()
		{
			_renderer.enabled = false;
			_collider.enabled = false;
			_rigidBody.useGravity = false;
			// Sleep halts the rigidbody's current motion so that a later Drop starts from rest.
			_rigidBody.Sleep(); //Stop all physics stuff
		}

		protected override void OnDestroy()
		{
			if ( ManagerSingleton<PlayerFactory>.IsValid() )
			{
				ManagerSingleton<PlayerFactory>.Instance.OnInstanceDestroyed( this );
			}

			base.OnDestroy();
		}

		#endregion // Helpful public functions

		#region BatDropData

		[System.Serializable]
			public class BatDropData
		{
			public Vector3 ForceDir;
			public float ForceSpeed;

			public Vector3 TorqueDir;
			public float TorqueSpeed;
		}

		#endregion // BatDropData
	}
}
