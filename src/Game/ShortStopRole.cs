/*
 * Shortstop role that adds nothing beyond the base role.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
	public class ShortStopRole : BasemanRole
	{
		public ShortStopRole( Fielder fielder ) : base( fielder ) { }
	}
}
