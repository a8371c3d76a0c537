/*
 * Serializable data for one credits line: its label type, defaulting to title, and its text.
 */
using System;
using Game;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class CreditsLabel
	{
		public enum LabelType
		{
			eTitle,
			eSub_Title,
			eName,
			eSpace
		};

		[SerializeField]
		public LabelType type = LabelType.eTitle;
		[SerializeField]
		public string text;

	}
}
