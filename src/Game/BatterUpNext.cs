/*
 * Serializable group of UI references for an upcoming batter's name, hit ratio and photo.
 */
using UnityEngine;
using System;
namespace Game
{
	[Serializable]
	public class BatterUpNext
	{
		public UILabel Name;
		public UILabel HitsAtBatRatio;
		public UITexture Photo;
	}
}
