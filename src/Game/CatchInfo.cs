/*
 * Holds the state of one fielder's catch attempt: the catch type, height and side, when and where
 * the ball is caught, weights and distances, and a throw type. The default constructor calls Reset
 * to put the reset fields at zero, false or None. The copy constructor and SetFrom copy another
 * instance property by property. Only the catch type is kept in a field Unity serializes; the rest
 * are auto-properties.
 */
using UnityEngine;

namespace Game
{
	[System.Serializable]
	public class CatchInfo
	{
		public CatchInfo()
		{
			this.Reset();
		}

		/// <summary>
		/// Copies through SetFrom, so a null argument throws NullReferenceException on the first
		/// property read.
		/// </summary>
		public CatchInfo( CatchInfo other )
		{
			SetFrom( other );
		}
		
		public Fielder.CatchHeight CatchHeight { get; set; }
		public Fielder.CatchSide CatchSide { get; set; }
		
		[GameFramework.debug.DebugMenuInspect("No name", "No Category")]
		public eCatchType CatchType { 
			get { return _catchType; }
			set {
				if( _catchType != value ) {
					_catchType = value;
				}
			}
		}
		/// <summary>
		/// Unity serializes this backing field but not auto-properties, so the catch type is the
		/// only value Unity serialization writes.
		/// </summary>
		[UnityEngine.SerializeField]
		private eCatchType _catchType;
		
		public float CatchAnimationTime { get; set; }
		public bool CatchStarted { get; set; }
		public Vector3 CatchPosition { get; set; }
		public float CatchTime { get; set; }
		public float DistanceToBall { get; set; }
		public float TimeAtRunToPosition { get; set; }
		public float CatchWeight { get; set; }
		public bool BallIsCatchable { get; set; }
		public bool RunningCatch { get; set; }
		public bool OverTheFence { get; set; }
		public float DistanceTraveledToPosition { get; set; }
		
		public eThrowType ThrowType {get; set;}
		
		/// <summary>
		/// Copies twelve values; CatchSide, CatchAnimationTime and BallIsCatchable keep whatever
		/// this instance already held.
		/// </summary>
		public void SetFrom( CatchInfo other )
		{
			this.CatchStarted = other.CatchStarted;
			this.CatchType = other.CatchType;
			this.CatchHeight = other.CatchHeight;
			this.CatchTime = other.CatchTime;
			this.CatchPosition = other.CatchPosition;
			this.CatchWeight = other.CatchWeight;
			this.TimeAtRunToPosition = other.TimeAtRunToPosition;
			this.DistanceToBall = other.DistanceToBall;
			this.DistanceTraveledToPosition = other.DistanceTraveledToPosition;
			this.ThrowType = other.ThrowType;
			this.RunningCatch = other.RunningCatch;
			this.OverTheFence = other.OverTheFence;
		}
		
		/// <summary>
		/// Leaves CatchSide, CatchAnimationTime and BallIsCatchable untouched, matching the set
		/// SetFrom copies.
		/// </summary>
		public void Reset()
		{
			this.CatchStarted = false;
			this.CatchType = eCatchType.None;
			this.CatchHeight = Fielder.CatchHeight.None;
			this.CatchTime = 0.0f;
			this.CatchPosition = Vector3.zero;
			this.CatchWeight = 0.0f;
			this.TimeAtRunToPosition = 0.0f;
			this.DistanceToBall = 0.0f;
			this.DistanceTraveledToPosition = 0.0f;
			this.ThrowType = eThrowType.None;
			this.RunningCatch = false;
			this.OverTheFence = false;
		}
		
		public override string ToString()
		{
			// CatchSide and CatchStarted are left out of the text.
			string result = string.Format( "Type: {0}, Height: {1}, CatchTime: {2}, CatchPosition: {3}, CatchWeight: {4}, TimeAtRunToPosition: {5}, FinalDistanceToBall: {6}, DistanceTraveledToPosition: {7}, RunningCatch: {8}, ThrowBall: {9}",CatchType, CatchHeight, CatchTime, CatchPosition, CatchWeight, TimeAtRunToPosition, DistanceToBall, DistanceTraveledToPosition, RunningCatch, OverTheFence);
			return result;
		}
		
	}
}
