using GameFramework;
using GameFramework.debug;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Base class for steering the pitched ball sideways. Each Update writes the lateral
    /// acceleration into the ball.
    /// </summary>
    public abstract class BallController : Controller
    {
        protected BallController()
        {
        }

        protected Baseball Baseball
        {
            get { return ManagerSingleton<BallGameModel>.Instance.Baseball; }
        }

        protected abstract float GetLateralAcceleration(float deltaTime);

        /// <summary>
        ///     Calculates the autoaim target position from the rubberRatio. The range for rubber ratio is:
        ///     -1.0 (off the left of the plate), 0.0 (center) to 1.0 (off the right of the strikezone)
        /// </summary>
        /// <param name="rubberRatio"></param>
        /// <returns>The autoaim target position</returns>
        public static Vector2 GetTargetForRubberRatio(float rubberRatio)
        {
            Transform strikeZoneTransform = ManagerSingleton<BallGameModel>.Instance.StrikeZoneCollider.transform;

            Vector2 strikeZoneCenter = strikeZoneTransform.position.ToVector2XZ();
            Vector2 strikeZoneRight = strikeZoneTransform.right.ToVector2XZ();

            // A ratio of ±1 reaches half of the auto-aim width from the strike-zone center. For
            // example, with a width of 20 inches, a ratio of 1 lands 10 inches to the right,
            // converted to meters.
            Vector2 target = strikeZoneCenter +
                             strikeZoneRight*rubberRatio*
                             ManagerSingleton<PitchCalculator>.Instance.PitchConstants.PitcherAutoAimWidthInches*0.5f*
                             ConversionUtils.kInchToMeter;

            return target;
        }

        /// <summary>
        ///     Calculates the closest possible rubber ratio for a given target
        /// </summary>
        /// <param name="target">The target position to use for calculations</param>
        /// <returns>A rubber ratio that approximates the target as closely as possible</returns>
        public static float GetBestRubberRatioForTarget(Vector2 target)
        {
            Collider strikeZoneTrigger = ManagerSingleton<BallGameModel>.Instance.StrikeZoneCollider;

            Vector2 strikeZoneCenter = strikeZoneTrigger.transform.position.ToVector2XZ();
            Vector2 strikeZoneRight = strikeZoneTrigger.transform.right.ToVector2XZ();

            float halfWidth = ManagerSingleton<PitchCalculator>.Instance.PitchConstants.PitcherAutoAimWidthInches * ConversionUtils.kInchToMeter * 0.5f;
            // The projection magnitude carries no sign, so the side is recovered from the dot
            // product below.
            float projectionLength = (target - strikeZoneCenter).Project(strikeZoneRight).magnitude;
            float rubberRatioMagnitude = projectionLength / halfWidth;

            // If the target is left of the strike zone, the projection has to go in the opposite the reference vector
            Vector2 referenceVector = target - strikeZoneCenter;
            bool isOppositeToRightVector = Mathf.Sign(Vector2.Dot(referenceVector, strikeZoneRight)) == -1f; 

            if (isOppositeToRightVector)
            {
                rubberRatioMagnitude = -rubberRatioMagnitude;
            }

            // Targets beyond the auto-aim half-width clamp to ±1, so this is the inverse of
            // GetTargetForRubberRatio only inside that range.
            return Mathf.Clamp(rubberRatioMagnitude, -1.0f, 1.0f);
        }

        public virtual void Update(float deltaTime)
        {
            Baseball.LateralAcceleration = GetLateralAcceleration(deltaTime);
        }

        protected Vector3 CalculatePitchDirection(Vector3 target)
        {
            return (target - Baseball.GetPosition()).normalized;
        }

        public virtual void InitiatePitching()
        {
        }
    }

    public class NetworkBallController : BallController
    {
        public NetworkBallController()
        {
        }

        /// <summary>
        /// The network ball adds no lateral acceleration of its own.
        /// </summary>
        protected override float GetLateralAcceleration(float deltaTime)
        {
            // For now we do not explicitly modify the spin - it should already be set via SetBallTrajectoryEvent
            return 0.0f;
        }
    }

    public class UserBallController : BallController
    {
        public UserBallController()
        {
        }

        private float GetLateralFactor()
        {
            // The read-input event is fired before sampling, on every call.
            InputManagerAbstractionLayer.Instance.OnUserBallControllerReadInput.Invoke();

            if (ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.MobileControlType == eMobileControlType.Natural)
            {
                return
                    InputUtils.GetInputDirection((int) ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserDefense().Device,
                        false, true, true).x;
            }
                
            return
                InputUtils.GetInputDirection((int) ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserDefense().Device,
                    false, false, false, false, true).x;
        }

        protected override float GetLateralAcceleration(float deltaTime)
        {
            var lateralFactor = GetLateralFactor();
            
            // The factor scales the pitch's lateral acceleration. Its sign also picks which curve
            // direction is used.
            return lateralFactor * Baseball.PitchData.GetLateralAcceleration(Baseball.CurvesTowardPitcherGlove(lateralFactor),
                Baseball.CurvesTowardOriginalPitchAxis(lateralFactor), ManagerSingleton<PitchCalculator>.Instance.PitchConstants);
        }
    }
    /// <summary>
    /// The computer pitcher's ball: steered as a user's stick would, toward the target that its
    /// pitch chose, as hard as the pitch curves.
    /// </summary>
    public class AiBallController : BallController
    {
        protected override float GetLateralAcceleration(float deltaTime)
        {
            AiPitchData pitch = (AiPitchData)Baseball.PitchData;
            float offset = Vector2.Dot(pitch.PitchTarget - Baseball.GetXZPosition(), Baseball.PitchRight.ToVector2XZ());
            float lateralFactor = Mathf.Clamp(offset * 10f, -1f, 1f);
            return lateralFactor * pitch.GetLateralAcceleration(Baseball.CurvesTowardPitcherGlove(lateralFactor),
                Baseball.CurvesTowardOriginalPitchAxis(lateralFactor), ManagerSingleton<PitchCalculator>.Instance.PitchConstants);
        }
    }
}
