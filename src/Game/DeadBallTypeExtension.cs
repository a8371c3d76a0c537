/*
 * Maps dead-ball types to free-base counts through a table indexed by enum value, so the table's
 * order must follow the enum's order.
 */
using Game;

namespace Game
{
	public static class DeadBallTypeExtension
	{
		public static readonly uint[] kFreeBaseCounts =
		{
			0, // None,
			4, // FourBall,
			2, // HitByPitch,
			0, // CatcherInterference,
		};

		public static uint FreeBaseCount( this eDeadBallType deadBallType )
		{
			return kFreeBaseCounts[(int)deadBallType];
		}
	
		public static bool AwardFirstBaseToBatter( this eDeadBallType deadBallType, Runner batter )
		{
			// A hit batter gets first base only if he did not swing.
			return ( deadBallType == eDeadBallType.HitByPitch && !batter.Swung );
		}
	}
}
