/*
 * Holds baserunning tuning values as an asset, plus two small serializable row types used to look
 * up steal factors. Most members are serialized values with read-only getters. The two lookup
 * methods read the current at-bat count or the outs from the BallGameModel singleton, scan their
 * arrays for the matching row, and fall back to 0.
 */
using UnityEngine;
using System;

namespace Game
{
	/// <summary>
	/// One row of the steal table, keyed by ball-strike count; rows are matched by Count, not by
	/// their position in the array.
	/// </summary>
	[Serializable]
	public class BattingCountStealFactor
	{
		public BattingCount Count;
		public float Factor;
	}

	/// <summary>
	/// Per-base steal factors, with Factors indexed by the number of outs.
	/// </summary>
	[Serializable]
	public class BaseOutsStealFactor
	{
		public eBaseType Base;
		public float[] Factors;
	}

	[Serializable]
	public class RunningConstants : ScriptableObject
	{
		[SerializeField]
		private float _batterLoadSwingDelay;

		[SerializeField]
		private float _closePlaySafeLimit = 0.1f;

		public float ClosePlaySafeLimit
		{
			get
			{
				return _closePlaySafeLimit;
			}
		}

		[SerializeField]
		private float _closePlayOutLimit = 0.1f;

		public float ClosePlayOutLimit
		{
			get
			{
				return _closePlayOutLimit;
			}
		}

		[SerializeField]
		private float _aggressiveness = 0.1f;

		public float Aggressiveness
		{
			get
			{
				return _aggressiveness;
			}
		}

		[SerializeField]
		private float _globalStealFrequencyFactor = 1.0f;

		public float GlobalStealFrequencyFactor
		{
			get
			{
				return _globalStealFrequencyFactor;
			}
		}

		/// <summary>
		/// Twelve rows cover every count from 0 to 3 balls and 0 to 2 strikes.
		/// </summary>
		[SerializeField]
		private BattingCountStealFactor[] _battingCountStealFactor = new BattingCountStealFactor[12];

		public BattingCountStealFactor[] BattingCountStealFactor
		{
			get
			{
				return _battingCountStealFactor;
			}
		}

		/// <summary>
		/// Sized for two rows by default; GetBaseOutsStealFactor scans however many rows the asset
		/// holds.
		/// </summary>
		[SerializeField]
		private BaseOutsStealFactor[] _baseOutsStealFactor = new BaseOutsStealFactor[2];

		public BaseOutsStealFactor[] BaseOutsStealFactor
		{
			get
			{
				return _baseOutsStealFactor;
			}
		}

		[SerializeField]
		private float _ballDistanceToSlide = 9.0f;

		/// <summary>
		/// Returns the square of the stored distance, so the default of 9 gives 81 and is meant to
		/// be compared with squared distances.
		/// </summary>
		public float SqrBallDistanceToSlide
		{
			get
			{
				return _ballDistanceToSlide * _ballDistanceToSlide;
			}
		}

        [SerializeField]
        private float _touchBaseDistance;

        public float TouchBaseDistance
        {
            get
            {
                return _touchBaseDistance;
            }
        }

		[SerializeField]
		private float _minRunningSpeed;

		public float MinRunningSpeed
		{
			get
			{
				return _minRunningSpeed;
			}
		}

		[SerializeField]
		private float _maxRunningSpeed;

		public float MaxRunningSpeed
		{
			get
			{
				return _maxRunningSpeed;
			}
		}

		[SerializeField]
		private float _maxFactorAtMaxSpeed;

		public float MaxFactorAtMaxSpeed
		{
			get
			{
				return _maxFactorAtMaxSpeed;
			}
		}

		[SerializeField]
		private float _maxRangeWeight;

		public float MaxRangeWeight
		{
			get
			{
				return _maxRangeWeight;
			}
		}

		[SerializeField]
		private float _minFactorAtMaxSpeed;

		public float MinFactorAtMaxSpeed
		{
			get
			{
				return _minFactorAtMaxSpeed;
			}
		}

		[SerializeField]
		private float _globalBaserunningSpeedFactor = 1.0f;

		public float GlobalBaserunningSpeedFactor
		{
			get
			{
				return _globalBaserunningSpeedFactor;
			}
		}

		[SerializeField]
		private float _walkSpeed = 6.0f;

		public float WalkSpeed
		{
			get
			{
				return _walkSpeed;
			}
		}

		public float BatterLoadSwingDelay
		{
			get
			{
				return _batterLoadSwingDelay;
			}
		}
        [SerializeField]
        private float _flyBallCaughtTimePaddingValue = 0.00002f;

        public float FlyBallCaughtTimePaddingValue
        {
            get
            {
                return _flyBallCaughtTimePaddingValue;
            }
        }

		public float GetBattingCountStealFactor()
		{
			// The count is encoded as balls times 3 plus strikes, so 2 balls and 1 strike gives 7,
			// which is then cast to BattingCount.
			BattingCount battingCount = (BattingCount)((ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.Balls * 3u) + ManagerSingleton<BallGameModel>.Instance.CurrentAtBat.Strikes);

			foreach(BattingCountStealFactor battingCountStealFactor in _battingCountStealFactor)
			{
				if (battingCountStealFactor.Count == battingCount)
				{
					return battingCountStealFactor.Factor;
				}
			}

			// A count with no matching row, or an empty table, yields a factor of 0.
			return 0.0f;
		}

		public float GetBaseOutsStealFactor(eBaseType baseToSteal)
		{
			foreach(BaseOutsStealFactor baseOutsStealFactor in _baseOutsStealFactor)
			{
				if (baseOutsStealFactor.Base == baseToSteal)
				{
					// When the outs reach or exceed this row's Factors length, the row is skipped
					// and the scan continues. With a Factors array of length 3 and 2 outs, the
					// result is Factors[2].
					if (ManagerSingleton<BallGameModel>.Instance.Outs < baseOutsStealFactor.Factors.Length)
					{
                        return baseOutsStealFactor.Factors[ManagerSingleton<BallGameModel>.Instance.Outs];
					}
				}
			}

			return 0.0f;
		}
	}
}
