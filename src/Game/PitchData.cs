using System;
using GameFramework;
using GameFramework.debug;
using UnityEngine;

namespace Game
{

	[Serializable]
	public class PitchData : System.Runtime.Serialization.ISerializable
	{
		protected PitchData(PitchData pitch) 
		{
			DropBall				= pitch.DropBall;
			StartDropTime			= pitch.StartDropTime;
			PitcherRightHanded		= pitch.PitcherRightHanded;
			Type					= pitch.Type; 
			
			BaseAvgSpeed			= pitch.BaseAvgSpeed;
			PenalizedAvgSpeed		= pitch.PenalizedAvgSpeed; 
			
			HUDSpeed				= pitch.HUDSpeed;
			
			Speed					= pitch.Speed;
			
			LateralAcceleration		= pitch.LateralAcceleration;
			WobbleAmplitude			= pitch.WobbleAmplitude;
			
			WobbleFrequency			= pitch.WobbleFrequency;
		}
		
		public PitchData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
		{
			// The keys "1" to "9", "0" and "a" must match GetObjectData exactly, or
			// deserialization throws for a missing entry.
			DropBall 				= info.GetBoolean("1");
			StartDropTime 			= (float)info.GetValue("2", typeof(float));
			PitcherRightHanded 		= info.GetBoolean("3");
			Type 					= (PitchSpeedType)((int)info.GetValue("4", typeof(int)));
			BaseAvgSpeed 			= (float)info.GetValue("5", typeof(float));
			PenalizedAvgSpeed 		= (float)info.GetValue("6", typeof(float));
			HUDSpeed 				= (float)info.GetValue("7", typeof(float));
			
			Speed 					= (float)info.GetValue("8", typeof(float));
			
			LateralAcceleration 	= (float)info.GetValue("9", typeof(float));

			WobbleAmplitude 		= (float)info.GetValue("0", typeof(float));

			WobbleFrequency 		= (float)info.GetValue("a", typeof(float));
		}
		
		public PitchData( PitchSpeedType speedType, bool pitcherRightHanded, float stamina, PitchingStats pitchingStats, PitchConstants pitchConstants )
		{
			AttributeEditorContext context = BallGameModel.Instance.AttributeContext;
			
			Type = speedType;
			
			PitcherRightHanded = pitcherRightHanded;
			
			// The penalty is a fraction applied to each attribute as attr + penalty*attr, so a
			// penalty of -0.1 on a Curve of 80 gives 72.
			float staminaPenalty = context.GetStaminaPenalty( stamina, pitchingStats.Stamina );
			
			DropBall = CheckBallDrop(speedType, pitchingStats, staminaPenalty);
			
			float newAvgSpeed = GetRandomPitchSpeed(speedType, pitchingStats, staminaPenalty);
			
			float realSpeed = GetRealPitchSpeed( speedType, newAvgSpeed, pitchingStats, pitchConstants );
			
			// HUDSpeed is the rolled speed in mph; Speed is further scaled by the per-type factor,
			// so the two can disagree.
			HUDSpeed = realSpeed / ConversionUtils.kMilesPerHourToMetersPerSecond;
			
			Speed = realSpeed * pitchConstants.GetPitchSpeedFactor ( speedType );
			
			if (context.PitchCurveOverride)
			{
				if (context.PitchCurveUseAttribute)
				{
                    LateralAcceleration = context.ConvertFromCurveAttribute(context.PitchCurveAttribute + staminaPenalty * context.PitchCurveAttribute);
				}
				else
				{
					LateralAcceleration = context.PitchCurveValue;
				}
			}
			else
            {				
				LateralAcceleration = context.ConvertFromCurveAttribute(pitchingStats.Curve + staminaPenalty * pitchingStats.Curve);
            }

			PitchWobble wobble = pitchingStats.GetPitchWobble(speedType);

			WobbleAmplitude = wobble.Amplitude;

			// A zero wavelength would divide by zero, so it means no wobble.
			if (wobble.Wavelength != 0.0f)
			{
				WobbleFrequency	= Speed / wobble.Wavelength;
			}
			else
			{
				WobbleFrequency = 0.0f;
			}
				
		}

		public bool DropBall { get; private set; }
		public float StartDropTime { get; set; }

		public bool PitcherRightHanded { get; private set; }
        /// <summary>Self explanatory. The type of PitchSpeedType that this PitchData uses</summary>
		[DebugMenuInspect("RBIPitchType")]
		public PitchSpeedType Type { get; private set; }
		[DebugMenuInspect("No name")]
		public float BaseAvgSpeed { get; private set; }
		[DebugMenuInspect("No name")]
		public float PenalizedAvgSpeed { get; private set; }
        /// <summary>
        /// This is for the hud. It is the number that is displayed in mph.
        /// </summary>
		[DebugMenuInspect("No name")]
		public float HUDSpeed { get; private set; }
        /// <summary>The true speed of the pitch in m/s when the pitch is released. No slowing down the closer the ball gets to the plate</summary>
		[DebugMenuInspect("No name")]
		public float Speed { get; private set; }
        /// <summary>The Lateral Acceleration (called in other places pitchCurve) that the pitch uses to calculate the curve.</summary>
		public float LateralAcceleration { get; private set; }
        /// <summary>The amount that the ball will translate side to side. In meters</summary>
		[DebugMenuInspect("No name")]
		public float WobbleAmplitude { get; private set; }
        /// <summary>The frequecy in Hz that the ball will wobble with</summary>
		[DebugMenuInspect("No name")]
		public float WobbleFrequency { get; private set; }

		public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
		{
			info.AddValue("1", DropBall);
			info.AddValue("2", StartDropTime);
			info.AddValue("3", PitcherRightHanded);
			info.AddValue("4", (int)Type);
			info.AddValue("5", BaseAvgSpeed);
			info.AddValue("6", PenalizedAvgSpeed);
			info.AddValue("7", HUDSpeed);
			info.AddValue("8", Speed);
			info.AddValue("9", LateralAcceleration);
			info.AddValue("0", WobbleAmplitude);
			info.AddValue("a", WobbleFrequency);
		}

        /// <summary>
        /// Rolls a random amount around the average pitch speed and adds the stamina penalty to it.
        /// The AttributeContext may override the speed or the attribute it is based on.
        /// </summary>
        private float GetRandomPitchSpeed(PitchSpeedType speedType, PitchingStats pitchingStats, float attrPenalty)
        {
            AttributeEditorContext context = BallGameModel.Instance.AttributeContext;

            float newAvgSpeed = 0;

            //calculate pitch speed
            if (context.PitchSpeedOverride)
            {
                if (!context.PitchSpeedUseAttribute)
                {
                    // A raw speed value is returned as it is, with no stamina penalty and no
                    // random roll.
                    return context.PitchSpeedValue;
                }
                else
                    newAvgSpeed = context.PitchSpeedAttribute;
            }
            else
                newAvgSpeed = pitchingStats.GetPitchAverageSpeed(speedType);

            //Calculate randomized speed by rolling
            int roll = UnityEngine.Random.Range(context.GetSpeedLowerBound(speedType), context.GetSpeedUpperBound(speedType) + 1);

            return context.ConvertFromSpeedAttribute(newAvgSpeed + attrPenalty * newAvgSpeed + roll);
        }
        /// <summary>The Lateral Acceleration that the pitch uses, reduced away from the glove side
        /// and scaled when curving back toward the original pitch axis</summary>
        public float GetLateralAcceleration(bool curveTowardGloveSide, bool curveTowardOriginalPitchAxis, PitchConstants pitchConstants)
        {
            float LateralAcceleration = this.LateralAcceleration;

            // penalty is just a percentage of the lateral acceleration
            if (!curveTowardGloveSide)
            {
                LateralAcceleration *= (1 - pitchConstants.PitchSideMaxLateralAccelerationPenaltyPercent);
            }
            if (curveTowardOriginalPitchAxis)
            {
                LateralAcceleration *= pitchConstants.ReturnToCenterLateralAccelerationFactor;
            }

            return LateralAcceleration;
        }

		private static bool CheckBallDrop(  PitchSpeedType speedType, PitchingStats pitchingStats, float attrPenalty )
		{
			// only a fastball can drop
			if ( speedType == PitchSpeedType.Fast)
            {
                float ChanceToSink = BallGameModel.Instance.AttributeContext.GetSinkChance(pitchingStats.Sink + pitchingStats.Sink * attrPenalty);

                //random roll between 0-99
                int RandRoll = UnityEngine.Random.Range( 0, 100 );

                //if we hit the required roll then drop the ball! if not just leave it as a stone cold ole straight ball
                return RandRoll <= ChanceToSink;
            }
			else
				return false;
		}

        /// <summary>Rolls the real pitch speed around the penalized average speed with a normal distribution.
        /// Also make sure that the average speed can't go below twice the standard deviation.</summary>
        private static float GetRealPitchSpeed(PitchSpeedType speedType, float penalizedAverageSpeed, PitchingStats pitchingStats, PitchConstants pitchConstants)
        {
            float standardDeviation = pitchConstants.GetPitchSpeedStandardDeviation(speedType);
            float doubleSD = 2f * standardDeviation;

            // Clamps low averages up to 2σ+5 so that a normal roll rarely comes out negative; for
            // example, with σ = 3 an average of 4 becomes 11.
            if (penalizedAverageSpeed < doubleSD + .001f)
            {
                penalizedAverageSpeed = doubleSD + 5f;
            }
            float newAvgSpeed = MathUtils.BoxMuller( SimulationManager.Instance.RandomGenerator.NextGlobalFloat()
                                                   , SimulationManager.Instance.RandomGenerator.NextGlobalFloat()
                                                   , penalizedAverageSpeed, standardDeviation );
            return newAvgSpeed;
        }
	}
}
