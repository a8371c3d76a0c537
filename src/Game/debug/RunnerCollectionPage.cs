/*
 * Debug page titled "Runners", built from a runner collection.
 */
using GameFramework.debug.control;

namespace Game.debug
{
	public class RunnerCollectionPage : Page
	{
		public RunnerCollectionPage(RunnerCollection runners)
			: base("Runners")
		{
		}

		public override void Dispose()
		{
		}
	}
}
