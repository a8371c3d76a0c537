/*
 * Serializable UI references for a player callout panel with name, bar and arrow sprites.
 */
using UnityEngine;
using System;
namespace Game
{
	[Serializable]
	public class PlayerCallout
	{
		public GameObject panel;
		public UISprite background;
		public UILabel name;
		public UILabel barLabel;
		public UISprite barBG;
		public UISprite barFill;
		public UISprite leftArrow;
		public UISprite rightArrow;
	}
}
