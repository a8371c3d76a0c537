using UnityEngine;
using GameFramework;

namespace Game
{
    /// <summary>
    /// This class calculates the hit velocity of a bunt based on the point of contact on the bat and random factors.
    /// </summary>
    public class BuntHitCalculator : Singleton<BuntHitCalculator>, IHitCalculator
    {
        #region Types

        // Part of the bat that made contact with the ball
        private enum BatPart
        {
            Handle,
            BarrelInnerEdge,
            Barrel,
            BarrelOuterEdge,
            Tip
        };

        #endregion

		#region Public  - IHitCalculator interface

        /// <summary>
        /// Returns the type of hit, which is always a bunt.
        /// </summary>
        public eHitType GetHitType(BattingStats battingStats, HitQuality hitQuality, Runner runner)
        {
            return eHitType.Bunt;
        }

        /// <summary>
        /// This routine gives a rating to the quality based on the point of contact with the ball
        /// </summary>
        /// <param name="contactPoint">Point of contact</param>
        /// <returns>The quality of the hit</returns>
        public HitQuality GetHitQuality(Baseball ball, Runner runner, Vector2 swingVector, Vector2 contactPoint, Vector2 batBegin, Vector2 batEnd)
        {
            BatPart batPart = GetHitBatPart(contactPoint, batBegin, batEnd);

            HitQuality quality = HitQuality.Bad;
            switch (batPart)
            {
                case BatPart.Handle:
                case BatPart.Tip:
                    quality = HitQuality.Bad;
                    break;
                case BatPart.Barrel:
                    quality = HitQuality.Good;
                    break;
                case BatPart.BarrelInnerEdge:
                case BatPart.BarrelOuterEdge:
                    quality = HitQuality.Okay;
                    break;
            }

            return quality;
        }

		#endregion

        #region Public - IHitCalculator interface

        /// <summary>
        /// This routine gets the hit velocity vector of the ball
        /// </summary>
        /// <param name="hitQuality">Quality of the hit</param>
        /// <param name="aimedDirection">Direction that the player wishes to hit the ball</param>
        /// <returns>The hit velocity vector</returns>
        public Vector3 GetHitVelocity(Baseball ball, Runner runner, Vector2 batBegin, Vector2 batEnd, HitQuality hitQuality, eHitType hitType, HitDirection aimedDirection, out float garbage, out float garbage2, BatHitInfo batHitInfo)
        {
            // Callers must pass a BuntHitInfo; any other type gives null and the writes below
            // throw.
            BuntHitInfo batHitInfoInner = batHitInfo as BuntHitInfo;

            Vector3 launchVector = Vector3.zero;
            garbage = 0.0f;
            garbage2 = 0.0f;

            //This is the speed of the ball off the bat.
            float batAngle = GetSpeedOfTheBat(hitQuality) * ConversionUtils.kMilesPerHourToMetersPerSecond;
            batHitInfoInner.SpeedOffBat = batAngle;

            float verticalAngle = GetHitVerticalAngle(hitQuality);
            batHitInfoInner.VerticalLaunchAngle = verticalAngle * Mathf.Rad2Deg;

            //This is the aiming of the character.
            batHitInfoInner.HorizontalAiming = aimedDirection;
            float horizontalAngle = GetHitHorizontalAngle(hitQuality, aimedDirection);
            batHitInfoInner.HorizontalLaunchAngle = horizontalAngle * Mathf.Rad2Deg;

            //r * sin(angle) = projectedDistance
            float sinVert = Mathf.Sin(verticalAngle);

            // r * cos^2(angle) + r * sin^2(angle) = r
            // r * cos^2(angle) = r - r * sin^2(angle)
            // r * cos(angle) = sqrt(r - r * sin^2(angle))
            float cosVert = Mathf.Sqrt(1.0f - sinVert * sinVert);

            Vector3 batterForward = ManagerSingleton<BallGameModel>.Instance.BatterBoxes.Forward;


			Vector2 batterForward2D = batterForward.ToVector2XZ();
			// Rotates the batter box forward by the horizontal angle, then splits unit length into
			// ground and vertical parts.
			Vector2 newForward = VectorTools.Rotate(batterForward2D, Mathf.Rad2Deg * horizontalAngle);
			launchVector = newForward.ToVector3XZ().normalized;
            launchVector *= cosVert;
            launchVector.y = sinVert;

            return launchVector * batAngle;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Hit constants have been moved to HitConstants.
        /// </summary>
        private HitConstants _hitConstants
        {
            get { return ManagerSingleton<HitQualityCalculator>.Instance.HitConstants; }
        }

        #endregion

        /// <summary>
        /// This routine determines which part of the bat was hit.
        /// </summary>
        private BatPart GetHitBatPart(Vector2 contactPoint, Vector2 batBegin, Vector2 batEnd)
        {
            Vector2 bat = batEnd - batBegin;
            Vector2 contact = contactPoint - batBegin;
            float contactMagnitude = contact.magnitude;
            float batMagnitude = bat.magnitude;
            
            // A zero-length bat divides by zero here.
            float ratio = contactMagnitude / batMagnitude;

            BatPart batPart = BatPart.Handle;
            if (ratio >= _hitConstants.BuntConstants.TipBeginRatio)
            {
                batPart = BatPart.Tip;
            }
            else if (ratio >= _hitConstants.BuntConstants.BarrelOuterEdgeBeginRatio)
            {
                batPart = BatPart.BarrelOuterEdge;
            }
            else if (ratio >= _hitConstants.BuntConstants.BarrelBeginRatio)
            {
                batPart = BatPart.Barrel;
            }
            else if (ratio >= _hitConstants.BuntConstants.BarrelInnerEdgeBeginRatio)
            {
                batPart = BatPart.BarrelInnerEdge;
            }

            return batPart;
        }

        /// <summary>
        /// Using a normal distribution, gets the speed of the ball off the bat.
        /// </summary>
        /// <param name="hitQuality">The player's hit quality.</param>
        /// <returns>The speed off the bat.</returns>
        private float GetSpeedOfTheBat(HitQuality hitQuality)
        {
            float mean = _hitConstants.BuntConstants.SpeedOfTheBat.OptimalValue;
            // ContactQualityFactors is indexed by HitQuality, so better contact can give a smaller
            // spread.
            float standardDeviation = _hitConstants.BuntConstants.SpeedOfTheBat.ContactQualityFactors[(int)hitQuality];

            float speedOffBat = MathUtils.BoxMuller( ManagerSingleton<SimulationManager>.Instance.RandomGenerator.NextGlobalFloat( ),
                                                    ManagerSingleton<SimulationManager>.Instance.RandomGenerator.NextGlobalFloat( ),
                                                    mean, standardDeviation );
            
            float min = mean - 2.0f * standardDeviation;
            float max = mean + 2.0f * standardDeviation;

            return Mathf.Clamp(speedOffBat, min, max);
        }
		

        /// <summary>
        /// Using a normal distribution, gets the player's contributed vertical hitting angle.
        /// </summary>
        /// <param name="hitQuality">The player's hit quality.</param>
        /// <returns>The player's vertical hitting angle.</returns>
        private float GetHitVerticalAngle(HitQuality hitQuality)
        {
            float mean = Mathf.Deg2Rad * _hitConstants.BuntConstants.VerticalAngle.OptimalValue;
            float standardDeviation = Mathf.Deg2Rad * _hitConstants.BuntConstants.VerticalAngle.ContactQualityFactors[(int)hitQuality];
            float verticalAngle = MathUtils.BoxMuller(ManagerSingleton<SimulationManager>.Instance.RandomGenerator.NextGlobalFloat(), ManagerSingleton<SimulationManager>.Instance.RandomGenerator.NextGlobalFloat(), mean, standardDeviation);

            float min = mean - 2.0f * standardDeviation;
            float max = mean + 2.0f * standardDeviation;

            // The clamp runs after the vertical adjustment, so the result is always within two
            // deviations of the mean.
            verticalAngle = BattingSimulation.AvoidCompletelyVerticalAngle(verticalAngle);
            return Mathf.Clamp(verticalAngle, min, max);
        }

        /// <summary>
        /// Using a normal distribution, gets the player's contributed horizontal hitting angle.
        /// </summary>
        /// <param name="hitQuality">The player's hit quality.</param>
        /// <param name="direction">The player's intended direction.</param>
        /// <returns>The player's horizontal hitting angle.</returns>
        private float GetHitHorizontalAngle(HitQuality hitQuality, HitDirection direction)
        {
            float mean = 0;
            float standardDeviation = 0;

            switch (direction)
            {
                case HitDirection.Left:
                    mean = _hitConstants.BuntConstants.HorizontalAngleAimedLeft.OptimalValue;
                    standardDeviation = _hitConstants.BuntConstants.HorizontalAngleAimedLeft.ContactQualityFactors[(int)hitQuality];
                    break;
                
                case HitDirection.Middle:
                    mean = _hitConstants.BuntConstants.HorizontalAngleAimedMiddle.OptimalValue;
                    standardDeviation = _hitConstants.BuntConstants.HorizontalAngleAimedMiddle.ContactQualityFactors[(int)hitQuality];
                    break;

                case HitDirection.Right:
                    mean = _hitConstants.BuntConstants.HorizontalAngleAimedRight.OptimalValue;
                    standardDeviation = _hitConstants.BuntConstants.HorizontalAngleAimedRight.ContactQualityFactors[(int)hitQuality];
                    break;
            }

            // Flips the sign of the configured mean so that aiming direction matches the rotation
            // sense of VectorTools.Rotate.
            mean *= -Mathf.Deg2Rad;
            standardDeviation *= Mathf.Deg2Rad;
            float horizontalAngle = MathUtils.BoxMuller(ManagerSingleton<SimulationManager>.Instance.RandomGenerator.NextGlobalFloat(), ManagerSingleton<SimulationManager>.Instance.RandomGenerator.NextGlobalFloat(), mean, standardDeviation);
            float min = mean - 2.0f * standardDeviation;
            float max = mean + 2.0f * standardDeviation;
            return Mathf.Clamp(horizontalAngle, min, max);
            
        }

    }
}
