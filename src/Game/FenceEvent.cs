using UnityEngine;

namespace Game
{
	///<summary>
	/// Wraps info about when, where and in which direction we crossed some fence
	///</summary>
	public class FenceEvent
	{
		/// <summary>
		/// Collide starts false; the owner sets it once a real contact is known.
		/// </summary>
		public FenceEvent( float time, Vector3 normal, float localTime )
		{
			Collide = false;
			Time = time;
			LocalTime = localTime;
			Normal = normal;
		}

		// event related properties
		public float Time { get; set; }

		public float LocalTime { get; set; }

		public bool Collide { get; set; }

		public LineSegment ClosestSegmentCrossingTheFence { get; set; }

		public Vector3 Normal { get; private set; }
	}
}
