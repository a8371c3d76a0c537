/*
 * Serializable UI references for a player info panel: name, stats, number, position, two tag
 * labels, today's stats, photo and backgrounds.
 */
using UnityEngine;
using System;
namespace Game
{
	[Serializable]
	public class PlayerInfos
	{
		public GameObject panel;
		public GameObject infosContainer;
		public UILabel name;
		public UILabel stats;
		public UILabel number;
		public UILabel position;
		public UILabel firstABTag;
		public UILabel secondABTag;
		public UILabel todaysStats;
		public UITexture photo;
		public UISprite nameBG;
		public UISprite numberBG;
		public UISprite photoBG;
	}
}
