using Game;

/// <summary>
/// Extensions to assist with converting between relevant enums for bases and throwing.
/// </summary>
namespace Game
{
	public static class BaseTypeExtenstion
	{
		/// <summary>
		/// Given the current base, it will return the previous base,
		/// but not going below First Base.
		/// </summary>
		/// <param name="currentBase">Current base.</param>
		/// <returns>The previous base, limited to first base.</returns>
		public static eBaseType PreviousBaseLimitToFirstBase( this eBaseType currentBase )
		{
			// Return if none.
			if( currentBase == eBaseType.ke_None )
			{
				return eBaseType.ke_None;
			}

			// Stay on first base, if we are already there.
			if( currentBase == eBaseType.ke_FirstBase )
			{
				return eBaseType.ke_FirstBase;
			}

			// Subtract.
			int newBase = (int)currentBase - 1;

			// Return.
			if( newBase < 0 )
			{
				return eBaseType.ke_FirstBase;
			}
			else
			{
				return (eBaseType)newBase;
			}
		}

		/// <summary>
		/// Given the current base, it will return the next base up from where we are,
		/// but not going past Home Plate.
		/// </summary>
		/// <param name="currentBase">Current base.</param>
		/// <returns>The next base to home plate.</returns>
		public static eBaseType NextBaseLimitToHomePlate( this eBaseType currentBase )
		{
			// Return if none.
			if( currentBase == eBaseType.ke_None )
			{
				return eBaseType.ke_None;
			}

			// We are already there, just return home plate.
			if( currentBase == eBaseType.ke_HomePlate )
			{
				return eBaseType.ke_HomePlate;
			}

			// Add to get the next base.
			int newBase = (int)currentBase + 1;
			// Relies on first, second, third and home having the values 0 to 3, so third base (2)
			// plus one gives 3, home plate.
			int result = newBase % 4;
			return currentBase != eBaseType.ke_None ? (eBaseType)result : (eBaseType)(-1);
		}

		/// <summary>
		/// Given the current base, it will return the previous base.
		/// </summary>
		/// <param name="currentBase">Current base.</param>
		/// <returns>The previous base.</returns>
		public static eBaseType PreviousBase( this eBaseType currentBase )
		{
			if( currentBase == eBaseType.ke_None )
			{
				return eBaseType.ke_None;
			}

			if( currentBase == eBaseType.ke_FirstBase )
			{
				return eBaseType.ke_HomePlate;
			}

			return (eBaseType)((int)currentBase - 1);
		}

		/// <summary>
		/// Moves a runner forward by baseQty bases and clamps at home plate. A runner already at
		/// home is first reset to none, so the count starts again from there.
		/// </summary>
		public static eBaseType AddBases( this eBaseType baseType, uint baseQty )
		{
			eBaseType runnerBase = baseType;
			if( runnerBase == eBaseType.ke_HomePlate && baseQty > 0 )
			{
				runnerBase = eBaseType.ke_None;
			}

			// Example: second base (1) plus 2 gives 3, home plate. Anything that reaches 4 or more
			// is clamped to home on the next line.
			eBaseType toThrow = (eBaseType)( (uint)runnerBase + baseQty );
			if( (int)toThrow >= 4 )
			{
				toThrow = eBaseType.ke_HomePlate;
			}

			return toThrow;
		}

		/// <summary>
		/// A plain cast, so the first, second, third and home values of eBaseType must match those
		/// of eThrowLocation.
		/// </summary>
		public static eThrowLocation GetThrowLocation( this eBaseType baseType )
		{
			return (eThrowLocation)baseType;
		}

		public static eDefensePosition GetDefensivePosition( this eBaseType baseType )
		{
			switch( baseType )
			{
				case eBaseType.ke_FirstBase: return eDefensePosition.ke_FirstBase;
				case eBaseType.ke_SecondBase: return eDefensePosition.ke_SecondBase;
				case eBaseType.ke_ThirdBase: return eDefensePosition.ke_ThirdBase;
				case eBaseType.ke_HomePlate: return eDefensePosition.ke_Catcher;
				default: return eDefensePosition.ke_None;
			}
		}
	}
}
