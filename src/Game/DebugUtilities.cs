/*
 * Checks a delegate invocation list against a registration limit and passes lists over the limit,
 * with a four-space indent, to a per-delegate logging loop.
 */
using System;

namespace Game
{
	public static class DebugUtilities
	{
		public static void ValidateDelegateRegistrationCount( Delegate[] invocationList, int maxRegistration, string name )
		{
			if( invocationList.Length > maxRegistration )
			{
				LogInvocationList( invocationList, "    " );
			}
		}

		public static void LogInvocationList( Delegate[] delegates, string tab = "" )
		{
            foreach( Delegate del in delegates )
			{
            }
		}
	}
}
