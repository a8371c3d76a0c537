/*
 * The Runner property uses an as-cast on the page's Object, so any other type gives null.
 */
using GameFramework.debug.control;

namespace Game.debug
{
	public class RunnerPage : ObjectPage
	{
		public RunnerPage(Runner runner) : base(string.Empty)
		{
		}

		public Runner Runner
		{
			get { return Object as Runner; }
		}
	}
}
