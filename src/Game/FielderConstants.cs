/*
 * Holds fielder tuning values in a ScriptableObject and answers lookups that turn them into catch
 * and throw decisions. Most values go out through read-only properties, and the lookup methods
 * switch on catch type, catch height, catch zone, base or throw distance, returning the matching
 * field and 0 for cases they do not list. GetCatchType chains radius and height checks to pick a
 * catch type, the diving-catch methods walk two parallel arrays by subdivision index, and
 * IsInOutfielderZone compares angles against foul-line directions. Throw release distance and
 * throw reception height are multiplied by the camera manager's fielding view scale on every read.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
    public class FielderConstants : ScriptableObject
    {
        public float UserInputFastThrowFlickTime { get { return _userInputFastThrowFlickTime; } }
        public float PitcherMaxMoveDistance { get { return _pitcherMaxMoveDistance; } }
        public float PitcherMovementSpeed { get { return _pitcherMovementSpeed; } }
        public float GlobalFieldingSpeedFactor { get { return _globalFieldingSpeedFactor; } }
        public float FielderRunAcceleration { get { return _fielderRunAcceleration; } }
        public float FielderRunDeceleration { get { return _fielderRunDeceleration; } }
        public float GlobalThrowSpeedFactor { get { return _globalThrowSpeedFactor; } }
        public Color HaloColorAiControlled { get { return _haloColorAiControlled; } }
        public Color HaloColorUserControlled { get { return _haloColorUserControlled; } }
        public float TakeControlFromUser { get { return _takeControlFromUser; } }
        public float ErrorIconDisplayTime { get { return _errorIconDisplayTime; } }
        public float AiMaxRunnerLeadForOutAttempt { get { return _aiMaxRunnerLeadForOutAttempt; } }
        public float AiMaxRunnerLeadForEasyOut { get { return _aiMaxRunnerLeadForEasyOut; } }
        public float StandingHardTurnDelay { get { return _standingHardTurnDelay; } }
        public float RunningHardTurnDelay { get { return _runningHardTurnDelay; } }
        public float MinFlyOutProbabilityForDivingCatch { get { return _minFlyOutProbabilityForDivingCatch; } }
        public float MinTimeImprovementForHarderCatch { get { return _minTimeImprovementForHarderCatch; } }
        public float MovingCatchMaxAngle { get { return _movingCatchMaxAngle; } }
        public float PostErrorTime { get { return _postErrorTime; } }
        public float UserGracePeriod { get { return _userGracePeriod; } }
        public float UserCatchBackupFieldingSpeedFactor { get { return _userCatchBackupFieldingSpeedFactor; } }
        public float BackupAvoidRadius { get { return _backupAvoidRadius; } }
        public float BackupAvoidRadiusThreshold { get { return _backupAvoidRadiusThreshold; } }
        public float CoverEnterRadius { get { return _coverEnterRadius; } }
        public float CoverExitRadius { get { return _coverExitRadius; } }
        public float TouchBaseRadius { get { return _touchBaseRadius; } }
        public float RundownMaxRunnerLeadAllowed { get { return _rundownMaxRunnerLeadAllowed; } }
        public float TagRadius { get { return _tagRadius; } }
        public float SlideTagRadius { get { return _slideTagRadius; } }
        public float AbsorbTagRadius { get { return _absorbTagRadius; } }
        public float AiTagDetectionRadius { get { return _aiTagDetectionRadius; } }
        public float CatcherThrowMultiplier { get { return _catcherThrowMultiplier; } }
        public float MobileThrowMultiplier { get { return _mobileThrowMultiplier; } }
        /// <summary>
        /// Scaled at each read by the FieldingViewScale of the CameraManager singleton, so a
        /// configured 1.2 with a scale of 0.5 returns 0.6; the manager instance must be reachable
        /// whenever this is read.
        /// </summary>
        public float ThrowReceptionHeight { get { return _throwReceptionHeight * ManagerSingleton<CameraManager>.Instance.CameraConstants.FieldingViewScale; } }
        public float MaxShortThrowDistance { get { return _maxShortThrowDistance; } }
        public float MaxMediumThrowDistance { get { return _maxMediumThrowDistance; } }
        public float MinSpeedForCatchError { get { return _minSpeedForCatchError; } }
        public float CatchAndThrowAnimationTimeCompensation { get { return _catchAndThrowAnimationTimeCompensation; } }
        public float ThrowTimeInfielder { get { return _throwTimeInfielder; } }
        public float ThrowTimeOutfielder { get { return _throwTimeOutfielder; } }
        public float ThrowToCutoffTimeAddedValue { get { return _throwToCutoffTimeAddedValue; } }

        //
        // Interface
        //

        public float MaxThrowingAngle
        {
            // MaxThrowingAngle and the two missed-catch thresholds below have setters with no
            // range checks, unlike the read-only values above.
            get { return _maxThrowingAngle; }
            set { _maxThrowingAngle = value; }
        }

        public float InfieldMissedCatchDistanceThreshold
        {
            get { return _infieldMissedCatchDistanceThreshold; }
            set { _infieldMissedCatchDistanceThreshold = value; }
        }

        public float InfieldMissedCatchBallSpeedThreshold
        {
            get { return _infieldMissedCatchBallSpeedThreshold; }
            set { _infieldMissedCatchBallSpeedThreshold = value; }
        }

        public float HorizontalPitcherMoveThreshold
        {
            get { return _horizontalPitcherMoveThreshold; }
        }

        public float IdleAnimationUpdateTime { get { return _idleAnimationUpdateTime; } }
        public float IdleAnimationUpdateTimeRandMax { get { return _idleAnimationUpdateTimeRandMax; } }
        public float ReturnToDugoutDelayMax { get { return _returnToDugoutDelayMax; } }

        /* private attributes */
        [SerializeField]
        private float _takeControlFromUser;
        [SerializeField]
        private float _errorIconDisplayTime;
        [SerializeField]
        private float _aiMaxRunnerLeadForOutAttempt;
        [SerializeField]
        private float _aiMaxRunnerLeadForEasyOut;
        /// <summary>
        /// The four per-type delay arrays are indexed by run speed in GetCatchAnimationDelay, so
        /// each needs an entry for every run speed a caller passes; chasing uses the single value
        /// below instead.
        /// </summary>
        [SerializeField]
        private float[] _standingCatchAnimationDelay;
        [SerializeField]
        private float[] _reachingCatchAnimationDelay;
        [SerializeField]
        private float[] _divingCatchAnimationDelay;
        [SerializeField]
        private float[] _jumpingCatchAnimationDelay;
        [SerializeField]
        private float _chasingCatchAnimationDelay;
        [SerializeField]
        private float _standingHardTurnDelay = 0f;
        [SerializeField]
        private float _runningHardTurnDelay = 0f;
        /// <summary>
        /// First and third base radii are read only through GetBaseRadius, and the baseman radii
        /// through GetBasemanRadius; other bases have no field and get 0.
        /// </summary>
        [SerializeField]
        private float _firstBaseCatchRadius;
        [SerializeField]
        private float _thirdBaseCatchRadius;
        [SerializeField]
        private float _firstBasemanCatchRadius;
        [SerializeField]
        private float _thirdBasemanCatchRadius;
        /// <summary>
        /// Catch radii per catch type; GetCatchType tests them in the order standing, reaching,
        /// diving, so the first one that contains the distance decides.
        /// </summary>
        [SerializeField]
        private float _standingCatchRadius;
        [SerializeField]
        private float _reachingCatchRadius;
        [SerializeField]
        private float _divingCatchRadius;
        [SerializeField]
        private float _jumpingCatchRadius;
        /// <summary>
        /// Despite the name, these are multipliers: GetCatchType scales the matching radius by them
        /// when its radiusBuffer flag is set, so a standing radius of 1.0 with a buffer of 1.2
        /// accepts distances up to 1.2.
        /// </summary>
        [SerializeField]
        private float _catchCalculatorStandingRadiusBuffer;
        [SerializeField]
        private float _catchCalculatorReachingRadiusBuffer;
        [SerializeField]
        private float _catchCalculatorDivingRadiusBuffer;
        [SerializeField]
        private float _catchCalculatorJumpingRadiusBuffer;
        /// <summary>
        /// Parallel arrays indexed by diving subdivision: sizes are fractions of the jumping catch
        /// radius accumulated into distances, and probabilities give the success chance for the
        /// same index, so both need the same length.
        /// </summary>
        [SerializeField]
        private float[] _divingCatchRangeSizes = null;
        [SerializeField]
        private float[] _divingCatchRangeProbabilities = null;
        [SerializeField]
        private float _minFlyOutProbabilityForDivingCatch;
        [SerializeField]
        private float _minTimeImprovementForHarderCatch;
        [SerializeField]
        private float _postStandingCatchDuration = 0;
        [SerializeField]
        private float _postRunningCatchDuration = 0;
        [SerializeField]
        private float _postDivingCatchDuration = 0;
        [SerializeField]
        private float _postJumpingCatchDuration = 0;
        [SerializeField]
        private float _movingCatchMaxAngle;
        [SerializeField]
        private float _postErrorTime;
        [SerializeField]
        private float _userGracePeriod;
        [SerializeField]
        private float _userInputFastThrowFlickTime = 0.1f;
        [SerializeField]
        private float _userCatchBackupFieldingSpeedFactor;
        [SerializeField]
        private float _backupAvoidRadius;
        [SerializeField]
        private float _backupAvoidRadiusThreshold;
        /// <summary>
        /// The center fielder angle is a full zone width split evenly around the center line, while
        /// the corner angle is compared whole against the foul line; see IsInOutfielderZone.
        /// </summary>
        [SerializeField]
        private float _cornerOutfielderZoneAngle;
        [SerializeField]
        private float _centerFielderZoneAngle;
        [SerializeField]
        private float _coverEnterRadius;
        [SerializeField]
        private float _coverExitRadius;
        [SerializeField]
        private float _touchBaseRadius;
        [SerializeField]
        private float _rundownMaxRunnerLeadAllowed;
        [SerializeField]
        private float _tagRadius;
        [SerializeField]
        private float _slideTagRadius;
        [SerializeField]
        private float _absorbTagRadius;
        [SerializeField]
        private float _aiTagDetectionRadius;
        [SerializeField]
        private float _pitcherMaxMoveDistance = 0.4f;
        [SerializeField]
        private float _pitcherMovementSpeed = 1f;
        [SerializeField]
        private float _globalFieldingSpeedFactor = 1f;
        [SerializeField]
        private float _fielderRunAcceleration = 20;
        [SerializeField]
        private float _fielderRunDeceleration = 25;
        [SerializeField]
        private float _globalThrowSpeedFactor = 1f;
        [SerializeField]
        private Color _haloColorAiControlled = Color.yellow;
        [SerializeField]
        private Color _haloColorUserControlled = Color.green;
        /// <summary>
        /// Upper heights per catch height band and for diving; GetMaxCatchHeight and
        /// GetMinCatchHeight map bands and zones onto them.
        /// </summary>
        [SerializeField]
        private float _maxGroundCatchHeight;
        [SerializeField]
        private float _maxLowCatchHeight;
        [SerializeField]
        private float _maxMediumCatchHeight;
        [SerializeField]
        private float _maxHighCatchHeight;
        [SerializeField]
        private float _maxReachingCatchHeight;
        [SerializeField]
        private float _maxJumpingCatchHeight;
        [SerializeField]
        private float _maxDivingCatchHeight;
        /// <summary>
        /// Release distances are scaled by the camera fielding view scale when read; the speed caps
        /// cover only short and medium throws.
        /// </summary>
        [SerializeField]
        private float _shortThrowReleaseDistance;
        [SerializeField]
        private float _mediumThrowReleaseDistance;
        [SerializeField]
        private float _longThrowReleaseDistance;
        [SerializeField]
        private float _shortThrowSpeedMax;
        [SerializeField]
        private float _mediumThrowSpeedMax;
        [SerializeField]
        private float _throwReceptionHeight;
        [SerializeField]
        private float _maxShortThrowDistance;
        [SerializeField]
        private float _maxMediumThrowDistance;
        [SerializeField]
        private float _minSpeedForCatchError;
        [SerializeField]
        private float _catcherThrowMultiplier = 1f;
        [SerializeField]
        private float _mobileThrowMultiplier = 1f;
        [SerializeField]
        private float _catchAndThrowAnimationTimeCompensation = 0.5f;
        [SerializeField]
        private float _throwTimeInfielder = 0.15f;
        [SerializeField]
        private float _throwTimeOutfielder = 0.3f;
        [SerializeField]
        private float _throwToCutoffTimeAddedValue = 0.1f;
        [SerializeField]
        private float _maxThrowingAngle;
        [SerializeField]
        private float _infieldMissedCatchDistanceThreshold;
        [SerializeField]
        private float _infieldMissedCatchBallSpeedThreshold;
        [SerializeField]
        private float _horizontalPitcherMoveThreshold = 0.8f;
        [SerializeField]
        private float _idleAnimationUpdateTime = 1.0f;
        [SerializeField]
        private float _idleAnimationUpdateTimeRandMax = 1.0f;
        [SerializeField]
        private float _returnToDugoutDelayMax = 0.5f;

        //
        // Monobehaviour
        //

        private void Awake()
        {
            float maxSubdivisionProbability = 0;

            foreach (float probability in _divingCatchRangeSizes)
            {
                maxSubdivisionProbability += probability;
            }
        }

        /// <summary>
        /// Picks the per-type delay array and indexes it by runSpeed, default 0; chasing ignores
        /// runSpeed and returns its single value, and None or any other type returns 0. An index
        /// past the array's length throws.
        /// </summary>
        public float GetCatchAnimationDelay(eCatchType catchType, int runSpeed = 0)
        {
            switch (catchType)
            {
                case eCatchType.Standing:
                    return _standingCatchAnimationDelay[runSpeed];
                case eCatchType.Reaching:
                    return _reachingCatchAnimationDelay[runSpeed];
                case eCatchType.Diving:
                    return _divingCatchAnimationDelay[runSpeed];
                case eCatchType.Jumping:
                    return _jumpingCatchAnimationDelay[runSpeed];
                case eCatchType.Chasing:
                    return _chasingCatchAnimationDelay;
                default:
                    return 0.0f;
            }
        }

        /// <summary>
        /// Only first and third base have a radius; any other base type falls through to 0.
        /// </summary>
        public float GetBaseRadius(eBaseType baseType)
        {
            switch (baseType)
            {
                case eBaseType.ke_FirstBase:
                    return _firstBaseCatchRadius;
                case eBaseType.ke_ThirdBase:
                    return _thirdBaseCatchRadius;
            }

            return 0.0f;
        }

        public float GetBasemanRadius(eBaseType baseType)
        {
            switch (baseType)
            {
                case eBaseType.ke_FirstBase:
                    return _firstBasemanCatchRadius;
                case eBaseType.ke_ThirdBase:
                    return _thirdBasemanCatchRadius;
            }

            return 0.0f;
        }

        /// <summary>
        /// Chasing shares the standing radius; unlisted types such as None return 0.
        /// </summary>
        public float GetCatchRadius(eCatchType catchType)
        {
            switch (catchType)
            {
                case eCatchType.Standing:
                case eCatchType.Chasing:
                    return _standingCatchRadius;
                case eCatchType.Diving:
                    return _divingCatchRadius;
                case eCatchType.Jumping:
                    return _jumpingCatchRadius;
                case eCatchType.Reaching:
                    return _reachingCatchRadius;
            }

            return 0.0f;
        }

        /// <summary>
        /// Returns the buffer multiplier for the type, with chasing again sharing the standing
        /// value, not a radius in world units.
        /// </summary>
        public float GetCatchCalculatorCatchRadius(eCatchType catchType)
        {
            switch (catchType)
            {
                case eCatchType.Standing:
                case eCatchType.Chasing:
                    return _catchCalculatorStandingRadiusBuffer;
                case eCatchType.Diving:
                    return _catchCalculatorDivingRadiusBuffer;
                case eCatchType.Jumping:
                    return _catchCalculatorJumpingRadiusBuffer;
                case eCatchType.Reaching:
                    return _catchCalculatorReachingRadiusBuffer;
            }

            return 0.0f;
        }

        /// <summary>
        /// Picks a catch type from the horizontal distance to the ball and its catch height. A Jump
        /// height is judged only against the jumping radius and never falls back to another radius.
        /// Other heights go through the standing, reaching and diving radii in that order, and the
        /// first radius that contains the distance decides even if its height test then yields
        /// None. With radiusBuffer set, each radius is multiplied by its buffer, and height
        /// comparisons follow the declaration order of Fielder.CatchHeight.
        /// </summary>
        public eCatchType GetCatchType(float xyDistToBall, Fielder.CatchHeight catchHeight, bool radiusBuffer = false)
        {
            eCatchType catchType = eCatchType.None;

            if (catchHeight == Fielder.CatchHeight.Jump)
            {
                if (xyDistToBall <= _jumpingCatchRadius * (radiusBuffer ? _catchCalculatorJumpingRadiusBuffer : 1.0f ))
                {
                    catchType = eCatchType.Jumping;
                }
            }
            else if (xyDistToBall <= _standingCatchRadius * (radiusBuffer ? _catchCalculatorStandingRadiusBuffer : 1.0f))
            {
                // Within the standing radius, None height gives no catch, heights up to High give
                // a standing catch, Reaching gives a reaching catch, and anything else gives None
                // rather than trying a wider radius.
                if (catchHeight == Fielder.CatchHeight.None)
                {
                    catchType = eCatchType.None;
                }
                else if (catchHeight <= Fielder.CatchHeight.High)
                {
                    catchType = eCatchType.Standing;
                }
                else if (catchHeight == Fielder.CatchHeight.Reaching)
                {
                    catchType = eCatchType.Reaching;
                }
                else
                {
                    catchType = eCatchType.None;
                }
            }
            else if (xyDistToBall <= _reachingCatchRadius * (radiusBuffer ? _catchCalculatorReachingRadiusBuffer : 1.0f))
            {
                // Between the standing and reaching radii a height at or below Reaching gives a
                // reaching catch: with radii 1.0 and 1.5, a distance of 1.2 at Reaching height
                // lands here.
                if (catchHeight <= Fielder.CatchHeight.Reaching)
                {
                    catchType = eCatchType.Reaching;
                }
                else
                {
                    catchType = eCatchType.None;
                }
            }
            else if (xyDistToBall <= _divingCatchRadius * (radiusBuffer ? _catchCalculatorDivingRadiusBuffer : 1.0f))
            {
                // The diving radius only accepts heights at or below Medium; higher balls at that
                // distance yield None.
                if (catchHeight <= Fielder.CatchHeight.Medium)
                {
                    catchType = eCatchType.Diving;
                }
                else
                {
                    catchType = eCatchType.None;
                }
            }
            else
            {
                catchType = eCatchType.None;
            }

            return catchType;
        }

        /// <summary>
        /// The subdivision count comes from the sizes array alone, so callers that index the
        /// probabilities array with it rely on that array being at least as long.
        /// </summary>
        public int GetDivingCatchSubdivisionCount()
        {
            return _divingCatchRangeSizes.Length;
        }

        /// <summary>
        /// Returns the outer edge of a subdivision as the running sum of sizes up to and including
        /// the index, each times the jumping catch radius. With radius 2 and sizes 0.5, 0.3, 0.2,
        /// index 1 gives 2 x 0.5 + 2 x 0.3 = 1.6 and index 2 gives 2.0.
        /// </summary>
        public float GetDivingCatchSubdivisionMaxDistance(int subdivisionIndex)
        {
            float baseDistance = _jumpingCatchRadius;

            float distance = 0;

            for (int it = 0; it <= subdivisionIndex; it++)
            {
                distance += baseDistance * _divingCatchRangeSizes[it];
            }

            return distance;
        }

        /// <summary>
        /// Reads the success chance at the same index used for the subdivision distances, with no
        /// bounds check beyond the array's own.
        /// </summary>
        public float GetDivingCatchSuccessProbability(int subdivisionIndex)
        {
            return _divingCatchRangeProbabilities[subdivisionIndex];
        }

        /// <summary>
        /// Only standing and jumping catches have a minimum post-catch duration here; every other
        /// type returns 0.
        /// </summary>
        public float GetPostCatchMinDuration(eCatchType catchType)
        {
            switch (catchType)
            {
                case eCatchType.Standing:
                    return _postStandingCatchDuration;
                case eCatchType.Jumping:
                    return _postJumpingCatchDuration;
            }

            return 0.0f;
        }
        /// <summary>
        /// Decides whether a ball direction falls in an outfielder's zone. Angles are measured
        /// between vectors, so position is read as a direction from the same origin as the
        /// foul-line vectors. The center line is the normalized sum of the first- and third-base
        /// line directions.
        /// </summary>
        public bool IsInOutfielderZone(eDefensePosition outfielder, Vector2 position)
        {
            bool isInZone;

            Vector2 centerLineDir = (FoulDetector.GetBaseLine(eBaseLine.FirstBase) + FoulDetector.GetBaseLine(eBaseLine.ThirdBase)).normalized;

            // A center fielder's zone spans half the configured angle on each side of the center
            // line: with 60 degrees, a position up to 30 degrees off it is inside.
            if (!outfielder.IsCornerFielder())
            {
                isInZone = Vector2.Angle(centerLineDir, position) <= _centerFielderZoneAngle * 0.5f;
            }
            else
            {
                // calculate distance between middle of zone and ball
                Vector2 cornerLineDir = FoulDetector.GetBaseLine(outfielder.GetBaseLine());

                // if they are on the same side
                if (Mathf.Sign((position).Cross(cornerLineDir)) == Mathf.Sign((centerLineDir).Cross(cornerLineDir)))
                {
                    // Same side as the center line, so the position must lie within the full
                    // corner angle of the corner fielder's foul line, not half of it as for the
                    // center fielder.
                    isInZone = Vector2.Angle(position, cornerLineDir) <= _cornerOutfielderZoneAngle;
                }
                else
                {
                    // A position on the far side of the corner foul line from the center line
                    // counts as in zone with no angle test.
                    isInZone = true;
                }
            }

            return isInZone;
        }

        /// <summary>
        /// Maps a height band to its configured maximum; None and any unlisted band give 0.
        /// </summary>
        public float GetMaxCatchHeight(Fielder.CatchHeight catchHeight)
        {
            float height = 0;

            switch (catchHeight)
            {
                case Fielder.CatchHeight.Ground:
                    height = _maxGroundCatchHeight;
                    break;

                case Fielder.CatchHeight.Low:
                    height = _maxLowCatchHeight;
                    break;

                case Fielder.CatchHeight.Medium:
                    height = _maxMediumCatchHeight;
                    break;

                case Fielder.CatchHeight.High:
                    height = _maxHighCatchHeight;
                    break;

                case Fielder.CatchHeight.Reaching:
                    height = _maxReachingCatchHeight;
                    break;

                case Fielder.CatchHeight.Jump:
                    height = _maxJumpingCatchHeight;
                    break;
            }

            return height;
        }

        /// <summary>
        /// The Normal zone tops out at the high-catch height, so it shares that value with the High
        /// band.
        /// </summary>
        public float GetMaxCatchHeight(eCatchZoneType catchZoneType)
        {
            float height = 0;

            switch (catchZoneType)
            {
                case eCatchZoneType.Dive:
                    height = _maxDivingCatchHeight;
                    break;

                case eCatchZoneType.Normal:
                    height = _maxHighCatchHeight;
                    break;

                case eCatchZoneType.Jump:
                    height = _maxJumpingCatchHeight;
                    break;
            }

            return height;
        }

        /// <summary>
        /// Walks every zone from Dive up to, but not including, Count and keeps the largest
        /// maximum; this relies on Dive being the first zone and Count the last in the enum, and
        /// returns 0 if no maximum is positive.
        /// </summary>
        public float GetMaxCatchHeight()
        {
            float maximumHeight = 0.0f;
            for(eCatchZoneType zoneType = eCatchZoneType.Dive; zoneType < eCatchZoneType.Count; zoneType++)
            {
                float height = GetMaxCatchHeight(zoneType);
                if (height > maximumHeight)
                {
                    maximumHeight = height;
                }
            }

            return maximumHeight;
        }

        /// <summary>
        /// The Jump zone begins where the Normal zone ends, so the two bands touch; Dive, Normal
        /// and unlisted zones start at 0.
        /// </summary>
        public float GetMinCatchHeight(eCatchZoneType catchZoneType)
        {
            switch (catchZoneType)
            {
                case eCatchZoneType.Dive:
                case eCatchZoneType.Normal:
                    return 0;
                
                case eCatchZoneType.Jump:
                    return GetMaxCatchHeight(eCatchZoneType.Normal);
            }

            return 0;
        }

        /// <summary>
        /// Looks up the release distance for the throw length, 0 for any other value, then
        /// multiplies by the camera manager's FieldingViewScale, so 10 at a scale of 0.5 gives 5.
        /// </summary>
        public float GetThrowReleaseDistance(Fielder.eThrowDistance distanceType)
        {
            float distance;
            switch (distanceType)
            {
                case Fielder.eThrowDistance.Short:
                    distance = _shortThrowReleaseDistance;
                    break;

                case Fielder.eThrowDistance.Medium:
                    distance = _mediumThrowReleaseDistance;
                    break;

                case Fielder.eThrowDistance.Long:
                    distance = _longThrowReleaseDistance;
                    break;

                default:
                    distance = 0;
                    break;
            }
            
            float cameraScaleFactor = ManagerSingleton<CameraManager>.Instance.CameraConstants.FieldingViewScale;

            return distance * cameraScaleFactor;
        }

        /// <summary>
        /// Short and medium throws use their configured caps; Long and any other value get a fixed
        /// 99, and none of these are scaled by the camera.
        /// </summary>
        public float GetThrowDistanceMaxSpeed(Fielder.eThrowDistance distanceType)
        {
            float maxSpeed;

            switch(distanceType)
            {
                case Fielder.eThrowDistance.Short:
                    maxSpeed = _shortThrowSpeedMax;
                    break;

                case Fielder.eThrowDistance.Medium:
                    maxSpeed = _mediumThrowSpeedMax;
                    break;

                default:
                    maxSpeed = 99f;
                    break;
            }

            return maxSpeed;
        }
    }

}
