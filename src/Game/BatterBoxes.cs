/*
 * Computes the centres and orientation of the two batter's boxes from the home plate transform and
 * the field dimension constants. Box sizes are given in feet and offsets in inches, and all
 * results are converted to meters. The axes are the plate's own axes turned 45 degrees about world
 * up, and each box sits on either side of the plate along that turned right axis.
 */
using System.Xml.Serialization;
using UnityEngine;
using GameFramework;

namespace Game
{
	public class BatterBoxes
	{
		public BatterBoxes(Transform homePlate, FieldDimensionConstants constants)
		{
			// Half-sizes of a box. Width 4 and Length 6 feet give (2, 3) feet, then converted to
			// meters.
			kExtents = new Vector2( ( (float)constants.BatterBoxes.Width / 2f ) * ConversionUtils.kFootToMeter, ( (float)constants.BatterBoxes.Length / 2f ) * ConversionUtils.kFootToMeter  );
			// Both the gap to home and the half plate width are treated as inches here. A gap of 6
			// and a width of 17 give 14.5 inches, converted to feet and then meters.
			kDistanceFromHomeCenter = ( constants.BatterBoxes.DistanceToHome + ( (float)constants.Bases.HomeWidth / 2f ) ) * ConversionUtils.kInchToFoot * ConversionUtils.kFootToMeter;

			Forward = homePlate.forward;
			Right = homePlate.right;

			var halfRotation = Quaternion.AngleAxis( 45, Vector3.up );
			Forward = halfRotation * Forward;
			Right = halfRotation * Right;

			// Distance from the plate centre to a box centre: the inner-edge distance plus half
			// the box width.
			var horizontalOffset = ( kDistanceFromHomeCenter + kExtents.x ) * Right;

			var verticalOffset = constants.BatterBoxes.VerticalOffset * ConversionUtils.kInchToFoot * ConversionUtils.kFootToMeter * Forward;
			LeftBoxPosition = homePlate.position - horizontalOffset + verticalOffset;
			RightBoxPosition = homePlate.position + horizontalOffset + verticalOffset;
		}

		public readonly Vector2 kExtents;
		readonly float kDistanceFromHomeCenter;

		public Vector3 Forward { get; private set; }
		public Vector3 Right { get; private set; }

		public Vector3 LeftBoxPosition { get; private set; }
		public Vector3 RightBoxPosition { get; private set; }
	}
}
