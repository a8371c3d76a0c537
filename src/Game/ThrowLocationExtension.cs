/*
 * Converts throw locations to bases by casting the enum value directly. It also picks the fielder
 * who covers each base, and at second base that choice depends on the batter's handedness.
 */
using Game;

/// <summary>
/// Extension to assist with converting between relevant enums for throwing logic.
/// </summary>
namespace Game
{
	public static class ThrowLocationExtension
	{
		public static bool IsBase( this eThrowLocation throwLocation )
		{
			return ( throwLocation == eThrowLocation.ke_FirstBase ||
				throwLocation == eThrowLocation.ke_SecondBase ||
				throwLocation == eThrowLocation.ke_ThirdBase ||
				throwLocation == eThrowLocation.ke_HomePlate );
	    }

		public static eBaseType GetBase( this eThrowLocation throwLocation )
		{
			// This relies on the two enums sharing numeric values for the bases. A non-base
			// location casts to whatever eBaseType has that same number.
			return (eBaseType)throwLocation;
		}

		public static eDefensePosition GetDefensePosition( this eThrowLocation throwLocation, bool batterIsRightHanded )
		{
			switch( throwLocation )
			{
				case eThrowLocation.ke_FirstBase: return eDefensePosition.ke_FirstBase;
				// With a right-handed batter the second baseman covers, and otherwise the
				// shortstop.
				case eThrowLocation.ke_SecondBase: return batterIsRightHanded ? eDefensePosition.ke_SecondBase : eDefensePosition.ke_Shortstop;
				case eThrowLocation.ke_ThirdBase: return eDefensePosition.ke_ThirdBase;
				case eThrowLocation.ke_HomePlate: return eDefensePosition.ke_Catcher;
				default: return eDefensePosition.ke_None;
			}
		}
	}
}
