/*
 * Runner controller for network observers that keeps every base default.
 */
using UnityEngine;

using GameFramework;

namespace Game
{
	public class NetworkRunnerController : BaseRunnerController
	{
		public NetworkRunnerController (Runner runner) : base(runner)
		{
		}
	}
}
