/*
 * Debug menu page titled "Fielders" for a fielder collection; Dispose has nothing to release.
 */
namespace Game.debug
{
	using GameFramework.debug.control;
	
	public class FielderCollectionPage : Page
	{
		public FielderCollectionPage( Game.FielderCollection fielders ) : base( "Fielders" )
		{
		}
		
		override public void Dispose()
		{
		}
	}
}
