/*
 * Outfielder role that adds nothing beyond the base role.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
	public class OutfielderRole : BasemanRole
	{
		public OutfielderRole( Fielder fielder ) : base( fielder ) { }
	}
}
