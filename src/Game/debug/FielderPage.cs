/*
 * Debug object page built for a fielder, with an empty string passed as its base title.
 */
namespace Game.debug
{
	public class FielderPage : GameFramework.debug.control.ObjectPage
	{
		public FielderPage( Fielder fielder ) : base(string.Empty)
		{
		}
	}
}
