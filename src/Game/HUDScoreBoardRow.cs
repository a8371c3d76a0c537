/*
 * Serializable set of UI references for one team's scoreboard row, with the nine inning labels
 * preallocated.
 */
using UnityEngine;
using System;
namespace Game
{
	[Serializable]
	public class HUDScoreBoardRow
	{
		public UILabel Team;
		public UISprite TeamColor;
		public UILabel Runs;
		public UILabel Hits;
		public UILabel Errors;
		public UILabel[] Innings = new UILabel[9];
	}

}
