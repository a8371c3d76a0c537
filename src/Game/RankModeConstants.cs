/*
 * An asset of float delays and int counts. Each is a serialized private field with a read-only
 * getter, and the initializers are defaults that values stored in the asset replace when Unity
 * loads it.
 */
using UnityEngine;
using System;

namespace Game
{
	[Serializable]
	public class RankModeConstants : ScriptableObject 
	{
		[SerializeField]
		private float _noRunnersOnResetDelayOnline = 1.0f;

		public float NoRunnersOnResetDelayOnline
		{
			get
			{
				return _noRunnersOnResetDelayOnline;
			}
		}

		[SerializeField]
		private float _RunnersOnResetDelayOnline = 3.0f;

		public float RunnersOnResetDelayOnline
		{
			get
			{
				return _RunnersOnResetDelayOnline;
			}
		}

		/// <summary>
		/// The warning count defaults to 3 and the limit to 7; nothing here enforces any order
		/// between them.
		/// </summary>
		[SerializeField]
		private int _automaticPitchWarningTrigger = 3;

		public int AutomaticPitchWarningTrigger
		{
			get
			{
				return _automaticPitchWarningTrigger;
			}
		}

		[SerializeField]
		private int _automaticPitchLimit = 7;

		public int AutomaticPitchLimit
		{
			get
			{
				return _automaticPitchLimit;
			}
		}

		[SerializeField]
		private float _autopitchingWarningDisplayTime = 8.0f;

		public float AutopitchingWarningDisplayTime
		{
			get
			{
				return _autopitchingWarningDisplayTime;
			}
		}

		[SerializeField]
		private float _forfeitMessageDisplayTime = 5.0f;

		public float ForfeitMessageDisplayTime
		{
			get
			{
				return _forfeitMessageDisplayTime;
			}
		}

		[SerializeField]
		private float _delayBeforeAutomaticPitch = 8.0f;

		public float DelayBeforeAutomaticPitch
		{
			get
			{
				return _delayBeforeAutomaticPitch;
			}
		}
	}
}
