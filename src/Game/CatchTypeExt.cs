/*
 * Extension methods on eCatchType that give each catch its zone, debug colour, statistical-error
 * flag and reach geometry. Radius, post-catch duration and subdivision values come from the
 * FielderConstants of the BallGameModel singleton; zone, colour and error flag are fixed here.
 */
using UnityEngine;

namespace Game
{
	public static class CatchTypeExt
	{
		public static eCatchZoneType GetCatchZoneType(this eCatchType catchType)
		{
         switch(catchType)
         {
            case eCatchType.Standing:
            case eCatchType.Reaching:
               return eCatchZoneType.Normal;
            case eCatchType.Jumping:
               return eCatchZoneType.Jump;
            // Diving, Chasing and any other value have no catch zone.
            default:
               return eCatchZoneType.None;
         }
		}

		private static float GetRadius(this eCatchType catchType)
		{
			return ManagerSingleton<BallGameModel>.Instance.FielderConstants.GetCatchRadius(catchType);
		}

		public static Color GetColor(this eCatchType catchType)
		{
			switch (catchType)
			{
				case eCatchType.Standing:	return Color.green;
				case eCatchType.Reaching:	return Color.red;
				case eCatchType.Jumping:	return Color.blue;
				default:					return Color.black;
			}
		}

		public static float GetPostCatchMinDuration(this eCatchType catchType)
		{
         return ManagerSingleton<BallGameModel>.Instance.FielderConstants.GetPostCatchMinDuration(catchType);
		}

		public static bool IsMoving(this eCatchType catchType)
		{
			return false;
		}

		/// <summary>
		/// Only Jumping is split into several subdivisions, counted from the diving-catch
		/// constants. Every other type is a single subdivision, paired with GetSubdivisionRadius,
		/// which takes that index.
		/// </summary>
		public static int GetSubdivisionCount(this eCatchType catchType)
		{
			if (catchType == eCatchType.Jumping)
				return ManagerSingleton<BallGameModel>.Instance.FielderConstants.GetDivingCatchSubdivisionCount();
			return 1;
		}

		public static float GetSubdivisionRadius(this eCatchType catchType, int subdivisionIndex)
		{
			// A Jumping index reads its own distance from the diving-catch table. Other types
			// ignore the index and return the type's plain catch radius.
			if (catchType == eCatchType.Jumping)
            return ManagerSingleton<BallGameModel>.Instance.FielderConstants.GetDivingCatchSubdivisionMaxDistance(subdivisionIndex);
			return catchType.GetRadius();
		}

		public static bool AllowsStatisticalError(this eCatchType catchType)
		{
			switch (catchType)
			{
			case eCatchType.Standing:
			case eCatchType.Reaching:	return true;
			case eCatchType.Diving:
			case eCatchType.Jumping:
            case eCatchType.Chasing:   return false;
			// Types not listed above are treated like Standing and Reaching and allow the error.
			default:					return true;
			}
		}
	}
}
