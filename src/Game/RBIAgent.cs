using UnityEngine;
using System.IO;


namespace Game
{
	public abstract class RBIAgent : Player
	{
		#region Public Variables
		public bool _debugMoveSpeed = false;
		#endregion

		#region Private Variables
		[SerializeField]
		private float _steeringFactor = 1f;

		protected MovementManager _movementManager = new MovementManager();

		/// <summary>
		/// Compressed values are scaled against this bound, so any magnitude above it cannot be
		/// represented after compression.
		/// </summary>
		protected const short _kMaxMovedirection = 256; // used in FloatCompression. Just needs to be bigger than 1.
		protected const short _kMaxMoveSpeed = 256; // used in FloatCompression. Just needs to be bigger than 1.
		#endregion

		#region Properties
		// we may need a better way to determine this.
		public bool IsFielder
		{
			// An exact type match, so subclasses of Fielder do not count as fielders.
			get { return GetType() == typeof(Fielder); }
		}

		/// <summary>
		/// Gets the movement manager.
		/// </summary>
		public MovementManager MovementManager
		{
			get { return _movementManager; }
		}

		/// <summary>
		/// Direction this agent is currently moving in.
		/// </summary>
		/// <value>The move direction.</value>
		public Vector3 MoveDirection
		{
			get { return _movementManager.MoveDirection; }
			set { _movementManager.MoveDirection = value; }
		}

		/// <summary>
		/// Speed that the agent is actually moving at.
		/// </summary>
		/// <value>The speed.</value>
		public float MovingSpeed
		{
			get { return _movementManager.MoveSpeed; }
			set { _movementManager.MoveSpeed = value; }
		}

		/// <summary>
		/// The max speed that an agent can travel at.
		/// </summary>
		/// <value>The speed of the max moving.</value>
		public float MaxMovingSpeed
		{
			get { return _movementManager.MaxMoveSpeed; }
			set { _movementManager.MaxMoveSpeed = value; }
		}

		/// <summary>
		/// Determines if the agent is actually moving at the moment or not.
		/// </summary>
		/// <value><c>true</c> if this instance is moving; otherwise, <c>false</c>.</value>
		public bool IsMoving
		{
			get { return _movementManager.IsMoving; }
		}

		public float SteeringFactor
		{
			get{return _steeringFactor;}
		}

		#endregion

		#region Private/Protected Functions

		public virtual Vector2 SteeringForce()
		{
			return Vector2.zero;
		}

		public virtual float PourcentSteeringForce()
		{
			return 0f;
		}

		// Hacky solution to use much lower fielder/batter move speeds.
		protected override float GetMoveSpeed()
		{
			if (IsFielder)
			{
				// Fielders use the actual move speed, while all other agents use the raw
				// MoveSpeed.
				return _movementManager.ActualMoveSpeed;
			}

			return _movementManager.MoveSpeed;
		}

		#region Overridden Properties
		public override bool IsReadyToEndPlay
		{
			get { return true; /* Player is always ready to end the play */ }
		}
		#endregion
		#endregion

		#region Overridden Functions
		protected override void Awake()
		{
			base.Awake();

			_movementManager.SetPlayer(this);
		}

		public override void SerializeNetworkView(BinaryWriter writer)
		{
			base.SerializeNetworkView(writer);

			// The write order must match DeserializeNetworkView exactly: direction, speed, then
			// max speed.
			SerializeUtilities.SerializeCompressedVector3(writer, MoveDirection, _kMaxMovedirection);
			writer.Write(FloatCompression.FloatToShort(MovingSpeed, _kMaxMoveSpeed));
			writer.Write(FloatCompression.FloatToShort(MaxMovingSpeed, _kMaxMoveSpeed));
		}

		public override void DeserializeNetworkView(BinaryReader reader, int number)
		{
			base.DeserializeNetworkView(reader, number);

			// Reads in the same order the values were written; changing either side alone corrupts
			// the stream.
			Vector3 moveDirection = SerializeUtilities.DeserializeCompressedVector3(reader, _kMaxMovedirection);
			MoveDirection = moveDirection;

			short movingSpeed = reader.ReadInt16();
			MovingSpeed = FloatCompression.ShortToFloat(movingSpeed, _kMaxMoveSpeed);

			short maxMovingSpeed = reader.ReadInt16();
			MaxMovingSpeed = FloatCompression.ShortToFloat(maxMovingSpeed, _kMaxMoveSpeed);
		}

		/// <summary>
		/// Attaches a glove and a bat to the player based on the parameters passed in and
		/// current state.
		/// </summary>
		/// <param name="isSubstitution">Indicates if this is a substitute player.</param>
		protected override void SetAttachedItems(bool isSubstitution = false)
		{
			// allow override
		}
		#endregion
	}
}
