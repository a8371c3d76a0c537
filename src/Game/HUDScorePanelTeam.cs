/*
 * Serializable group of UI references for one team's name, score, background and icon.
 */
using UnityEngine;
using System;
namespace Game
{
	[Serializable]
	public class HUDScorePanelTeam
	{
		public UILabel name;
		public UILabel score;
		public UISprite BG;
		public UITexture icon;
	}
}
