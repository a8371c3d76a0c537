/*
 * Stores difficulty settings in a ScriptableObject asset: a difficulty index from 0 to 2, one
 * sweet-spot modifier for each level, and a time scale and slow pitch that accept only positive
 * values. The user and AI modifier getters both read the index but pick opposite levels, so the AI
 * gets the reverse of the player's setting.
 */
using UnityEngine;


public class DifficultyContext : ScriptableObject
{
		/// <summary>
		/// Display names, in the same 0, 1, 2 order that Difficulty and the Difficulties enum use.
		/// </summary>
		public string[]							difficulties						= new string[] {"Easy","Medium","Hard"};

		[SerializeField]
		private int 							_difficulty 						= 1;

		[SerializeField]
		private float 							_easySweetSpotModifier 				= 2.5f;

		[SerializeField]
		private float 							_mediumSweetSpotModifier 			= 1f;

		[SerializeField]
		private float 							_hardSweetSpotModifier				= 0.5f;

		[SerializeField]
		private float							_timeScale							= 1f;
		
		[SerializeField]
		private float							_slowPitch							= 1f; 

		public int	Difficulty
		{
			get
			{
				return _difficulty;
			}
			
			set
			{
				_difficulty = value;
			}
		}

		float										_userSweetSpotMod;
		public float								UserSweetSpotModifier
		{
			// Maps the index to the modifier for its own level. With the defaults, Difficulty 2
			// gives 0.5. For an index outside 0 to 2, no check matches and the last cached value
			// is returned, which starts at 0.
			get	
			{
				if(Difficulty == 0) _userSweetSpotMod = EasySweetSpotModifier;
				if(Difficulty == 1) _userSweetSpotMod = MediumSweetSpotModifier;
				if(Difficulty == 2) _userSweetSpotMod = HardSweetSpotModifier;
				return _userSweetSpotMod;
			}

			set
			{
				if(Difficulty == 0) value = EasySweetSpotModifier;
				if(Difficulty == 1) value = MediumSweetSpotModifier;
				if(Difficulty == 2) value = HardSweetSpotModifier;
			}
		}

		float										_AISweetSpotMod;
		public float								AISweetSpotModifier
		{
			// The mapping is reversed. With the defaults, Difficulty 0 gives the AI the Hard value
			// of 0.5, and Difficulty 2 gives it the Easy value of 2.5.
			get	
			{
				if(Difficulty == 0) _AISweetSpotMod = HardSweetSpotModifier;
				if(Difficulty == 1) _AISweetSpotMod = MediumSweetSpotModifier;
				if(Difficulty == 2) _AISweetSpotMod = EasySweetSpotModifier;
				return _AISweetSpotMod;
			}
			
			set
			{
				if(Difficulty == 0) value = HardSweetSpotModifier;
				if(Difficulty == 1) value = MediumSweetSpotModifier;
				if(Difficulty == 2) value = EasySweetSpotModifier;
			}
		}

		public float								EasySweetSpotModifier
		{
			get
			{
				return _easySweetSpotModifier;
			}

			set
			{
				_easySweetSpotModifier = value;
			}
		}
		
		public float								MediumSweetSpotModifier
		{
			get
			{
				return _mediumSweetSpotModifier;
			}
			
			set
			{
				_mediumSweetSpotModifier = value;
			}
		}

		public float								HardSweetSpotModifier
		{
			get
			{
				return _hardSweetSpotModifier;
			}

			set
			{
				_hardSweetSpotModifier = value;
			}
		}

		public float								TimeScale
		{
			get
			{
				return _timeScale;
			}
			
			// A zero or negative value is ignored and the previous scale is kept. SlowPitch
			// follows the same rule.
			set
			{
				if(value > 0) _timeScale = value;
			}
		}
		
		public float								SlowPitch
		{
			get
			{
				return _slowPitch;
			}
			
			set
			{
				if(value > 0) _slowPitch = value;
			}
		}

	public enum Difficulties 
	{
		Easy,
		Medium,
		Hard
	}
}
