using UnityEngine;
using GameFramework;

namespace Game
{
    /// <summary>
    /// One swing or bunt of the batter, worked out on the ground plane (XZ). A swing turns the bat
    /// about the batter through the swing coverage angle in the time between the swing animation's
    /// start and end delays, from the swing's start (as the computer batter times it), square to the
    /// pitch at mid-swing; a bunt holds the bat square to the pitch. Each
    /// update places the bat and checks whether the ball's path since the last update met the bat
    /// as it turned meanwhile (widened by the difficulty's contact grace). On contact the hit is rated and the ball is
    /// hit: bunts through BuntHitCalculator; swings by where on the bat the ball met it (sweet spot
    /// = good, near it = okay, else bad), a hit type drawn from the batter's tendencies and a
    /// launch drawn from that hit type's ranges, sprayed by the swing's timing.
    /// </summary>
    public class BattingSimulation
    {
        /// <summary>
        /// Steepest launch angle allowed (radians), so a ball is never hit straight up.
        /// </summary>
        private const float _kMaxVerticalAngle = 85.0f * Mathf.Deg2Rad;

        /// <summary>
        /// Widest spray angle (radians) either side of centre field.
        /// </summary>
        private const float _kMaxSprayAngle = 45.0f * Mathf.Deg2Rad;

        /// <summary>
        /// Ball radius plus bat radius (m): the reach of a contact before grace.
        /// </summary>
        private const float _kContactRadius = 0.075f;

        /// <summary>
        /// Lowest and highest ball height (m) the bat can reach.
        /// </summary>
        private const float _kMinContactHeight = 0.2f;
        private const float _kMaxContactHeight = 1.6f;

        /// <summary>
        /// Bunt aim beyond this dot product goes to a side, otherwise to the middle.
        /// </summary>
        private const float _kBuntAimThreshold = 0.33f;

        private Baseball _ball;
        private Runner _batter;
        private BatConstants.SwingType _swingType;
        private BattingDifficulty _difficulty;

        private float _swingTime;
        private bool _hasHit;
        private bool _hasLastBallPosition;
        private Vector2 _lastBallPosition;
        private float _lastBatAngle;
        private Vector2 _pivot;
        private Vector2 _square;
        private Vector2 _towardPitcher;

        public BattingSimulation(Baseball ball, Runner batter, BatConstants.SwingType swingType, BattingDifficulty difficulty)
        {
            _ball = ball;
            _batter = batter;
            _swingType = swingType;
            _difficulty = difficulty;
            AimedHitDirection = HitDirection.Middle;
        }

        /// <summary>
        /// Where a bunt is aimed.
        /// </summary>
        public HitDirection AimedHitDirection { get; private set; }

        /// <summary>
        /// Keeps an angle (radians) short of vertical, up or down.
        /// </summary>
        public static float AvoidCompletelyVerticalAngle(float verticalAngle)
        {
            return Mathf.Clamp(verticalAngle, -_kMaxVerticalAngle, _kMaxVerticalAngle);
        }

        /// <summary>
        /// Starts the swing: the bat's pivot, the square direction across the plate and the
        /// direction toward the pitcher are fixed for its whole length.
        /// </summary>
        public void InitializeSwing()
        {
            _swingTime = 0.0f;
            _hasHit = false;
            _hasLastBallPosition = false;

            _pivot = _batter.transform.position.ToVector2XZ();
            _square = (_batter.BattingRighHanded ? _batter.transform.right : -_batter.transform.right).ToVector2XZ().normalized;

            Vector2 rubber = ManagerSingleton<BallGameModel>.Instance.GetFielderDefaultPosition(eDefensePosition.ke_Pitcher).position.ToVector2XZ();
            _towardPitcher = (rubber - SimMathConstants.HomePlatePosition.ToVector2XZ()).normalized;

            _batter.SwingInfo.IsSwinging = true;
            _batter.SwingInfo.SwingTime = 0.0f;
            PlaceBat(BatAngle());
        }

        /// <summary>
        /// A positive dot (input toward the strike zone's right) aims right, a negative one left.
        /// </summary>
        public void SetBuntAiming(float hitDirectionDot)
        {
            if (hitDirectionDot > _kBuntAimThreshold)
            {
                AimedHitDirection = HitDirection.Right;
            }
            else if (hitDirectionDot < -_kBuntAimThreshold)
            {
                AimedHitDirection = HitDirection.Left;
            }
            else
            {
                AimedHitDirection = HitDirection.Middle;
            }
        }

        public void UpdateSwingTime(float deltaTime)
        {
            _swingTime += deltaTime;
            _batter.SwingInfo.SwingTime = _swingTime;
        }

        /// <summary>
        /// Places the bat for this moment and checks for contact; returns true on the update the
        /// ball is hit, filling info with the launch.
        /// </summary>
        public bool UpdateSimulation(BatHitInfo info)
        {
            if (_hasHit)
            {
                return false;
            }

            float angle = BatAngle();
            PlaceBat(angle);

            Vector2 ball = _ball.GetXZPosition();
            Vector2 last = _hasLastBallPosition ? _lastBallPosition : ball;
            float lastAngle = _hasLastBallPosition ? _lastBatAngle : angle;
            _lastBallPosition = ball;
            _lastBatAngle = angle;
            _hasLastBallPosition = true;

            // The bat meets the ball only in front of the batter, never once it had passed him.
            if (!ManagerSingleton<BallGameModel>.Instance.WasBallPitched || _ball.IsHit || !BatIsLive() || Vector2.Dot(last - _pivot, _towardPitcher) < 0.0f)
            {
                return false;
            }

            float height = _ball.GetPosition().y;
            if (height < _kMinContactHeight || height > _kMaxContactHeight)
            {
                return false;
            }

            float reach = _kContactRadius * Mathf.Max(1.0f, ContactGraceFactor());
            float meeting;
            if (!PathMeetsBat(last, ball, lastAngle, angle, reach, out meeting))
            {
                return false;
            }
            // The ball leaves the bat from where they met, not from where its path went on to.
            ball = last + (ball - last) * meeting;
            angle = Mathf.Lerp(lastAngle, angle, meeting);
            _ball.SetPosition(new Vector3(ball.x, height, ball.y));
            PlaceBat(angle);
            Vector2 batBegin = _batter.SwingInfo.CurrentBatSegBegin;
            Vector2 batEnd = _batter.SwingInfo.CurrentBatSegEnd;
            Vector2 contactPoint = NearestOnSegment(ball, batBegin, batEnd);

            _hasHit = true;
            if (_swingType == BatConstants.SwingType.Bunt)
            {
                HitBunt(batBegin, batEnd, contactPoint, info);
            }
            else
            {
                HitSwing(batBegin, batEnd, contactPoint, angle, info);
            }
            return true;
        }

        private void HitBunt(Vector2 batBegin, Vector2 batEnd, Vector2 contactPoint, BatHitInfo info)
        {
            BuntHitCalculator calculator = Singleton<BuntHitCalculator>.Instance;
            HitQuality quality = calculator.GetHitQuality(_ball, _batter, Vector2.zero, contactPoint, batBegin, batEnd);
            eHitType hitType = calculator.GetHitType(_batter.PlayerData.BattingStats, quality, _batter);
            float horizontal;
            float vertical;
            Vector3 velocity = calculator.GetHitVelocity(_ball, _batter, batBegin, batEnd, quality, hitType, AimedHitDirection, out horizontal, out vertical, info);

            info.HitType = hitType;
            info.HitQuality = quality;
            _ball.Hit(velocity, Vector3.zero, hitType);
        }

        private void HitSwing(Vector2 batBegin, Vector2 batEnd, Vector2 contactPoint, float batAngle, BatHitInfo info)
        {
            SwingConstants constants = ManagerSingleton<HitQualityCalculator>.Instance.HitConstants.SwingConstants;

            // Where along the bat (0 at the handle end, 1 at the tip) the ball was met.
            Vector2 bat = batEnd - batBegin;
            float along = bat.sqrMagnitude > 0.0f ? Mathf.Clamp01(Vector2.Dot(contactPoint - batBegin, bat) / bat.sqrMagnitude) : 0.5f;
            float offSweetSpot = Mathf.Abs(along - constants.DistanceQualityMiddlePositionRatio);
            HitQuality quality = offSweetSpot <= constants.DistanceQualityToleranceRatio ? HitQuality.Good
                : offSweetSpot <= 2.0f * constants.DistanceQualityToleranceRatio ? HitQuality.Okay : HitQuality.Bad;

            eHitType hitType = DrawHitType(quality);
            HitTypeConstants typeConstants = ManagerSingleton<HitQualityCalculator>.Instance.HitConstants.GetHitTypeConstants(hitType);
            HitRange range = DrawRange(typeConstants);

            float speed = Random.Range(range.SpeedLowerBound, range.SpeedUpperBound) * ConversionUtils.kMilesPerHourToMetersPerSecond;
            float vertical = AvoidCompletelyVerticalAngle(Random.Range(range.VerticalAngleLowerBound, range.VerticalAngleUpperBound) * Mathf.Deg2Rad);

            // Early contact (bat past square) pulls the ball, late contact sends it the other way.
            float spray = Mathf.Clamp(batAngle, -_kMaxSprayAngle, _kMaxSprayAngle) * (_batter.BattingRighHanded ? 1.0f : -1.0f);
            Vector2 direction = Rotate(_towardPitcher, spray);

            Vector3 velocity = new Vector3(direction.x, 0.0f, direction.y) * (speed * Mathf.Cos(vertical)) + Vector3.up * (speed * Mathf.Sin(vertical));

            info.HitType = hitType;
            info.HitQuality = quality;
            info.SpeedOffBat = speed;
            info.VerticalLaunchAngle = vertical * Mathf.Rad2Deg;
            info.HorizontalLaunchAngle = spray * Mathf.Rad2Deg;
            _ball.Hit(velocity, Vector3.zero, hitType);
        }

        /// <summary>
        /// A hit type drawn in proportion to the batter's probability of each (bunts excluded).
        /// </summary>
        private eHitType DrawHitType(HitQuality quality)
        {
            BattingStats stats = _batter.PlayerData.BattingStats;
            float total = 0.0f;
            for (eHitType type = eHitType.SlowGroundBall; type < eHitType.Bunt; ++type)
            {
                total += Mathf.Max(0.0f, stats.GetHitTypeProbability(type, quality));
            }

            float roll = Random.Range(0.0f, total);
            for (eHitType type = eHitType.SlowGroundBall; type < eHitType.Bunt; ++type)
            {
                float weight = Mathf.Max(0.0f, stats.GetHitTypeProbability(type, quality));
                if (roll < weight)
                {
                    return type;
                }
                roll -= weight;
            }
            return eHitType.LineDrive;
        }

        private static HitRange DrawRange(HitTypeConstants constants)
        {
            float roll = Random.Range(0.0f, constants.TotalWeight);
            foreach (HitRange range in constants.HitRanges)
            {
                if (roll < range.Probability)
                {
                    return range;
                }
                roll -= range.Probability;
            }
            return constants.HitRanges[constants.HitRanges.Count - 1];
        }

        /// <summary>
        /// The bat's angle (radians) from square: for a swing it turns from minus half the
        /// coverage to plus half in the time between the animation's start and end delays; a bunt
        /// stays square.
        /// </summary>
        private float BatAngle()
        {
            if (_swingType == BatConstants.SwingType.Bunt)
            {
                return 0.0f;
            }

            SwingContext swing = ManagerSingleton<BallGameModel>.Instance.SwingContext;
            float duration = swing.SwingAnimEndDelay - swing.SwingAnimStartDelay;
            float progress = duration > 0.0f ? Mathf.Clamp01(_swingTime / duration) : 1.0f;
            float halfCoverage = 0.5f * swing.SwingCoverageAngle * Mathf.Deg2Rad;
            return Mathf.Lerp(-halfCoverage, halfCoverage, progress);
        }

        /// <summary>
        /// Bunts are live throughout; swings only while the bat is moving, and the user's only once
        /// his swing can no longer be checked.
        /// </summary>
        private bool BatIsLive()
        {
            if (_swingType == BatConstants.SwingType.Bunt)
            {
                return true;
            }
            SwingContext swing = ManagerSingleton<BallGameModel>.Instance.SwingContext;
            return _swingTime <= swing.SwingAnimEndDelay - swing.SwingAnimStartDelay
                && !(_batter.BatterController is UserBatterController && _batter.BatterController.IsAbortable());
        }

        /// <summary>
        /// The bat lies along the direction turned from square toward the pitcher by angle,
        /// starting a handle's length from the pivot.
        /// </summary>
        private void PlaceBat(float angle)
        {
            Vector2 begin;
            Vector2 end;
            BatSegment(angle, out begin, out end);
            _batter.SwingInfo.CurrentBatSegBegin = begin;
            _batter.SwingInfo.CurrentBatSegEnd = end;
        }

        private void BatSegment(float angle, out Vector2 begin, out Vector2 end)
        {
            Vector2 direction = (_square * Mathf.Cos(angle) + _towardPitcher * Mathf.Sin(angle)).normalized;
            BatConstants bat = ManagerSingleton<BallGameModel>.Instance.BatConstants;
            begin = _pivot + direction * bat.BatHandleLength;
            end = _pivot + direction * (bat.BatHandleLength + bat.BatLength);
        }

        private float ContactGraceFactor()
        {
            return ManagerSingleton<HitQualityCalculator>.Instance.HitConstants.SwingConstants.SwingDifficultySettings.GetContactGracePeriodFactor(_difficulty);
        }

        /// <summary>
        /// Whether the ball's path from last to now came within reach of the bat turning from
        /// fromAngle to toAngle meanwhile; meeting is the fraction of the way at the closest moment.
        /// </summary>
        private bool PathMeetsBat(Vector2 from, Vector2 to, float fromAngle, float toAngle, float reach, out float meeting)
        {
            float bestDistance = float.MaxValue;
            meeting = 0.0f;
            const int kSamples = 8;
            for (int i = 0; i <= kSamples; ++i)
            {
                float t = i / (float)kSamples;
                Vector2 point = from + (to - from) * t;
                Vector2 batBegin;
                Vector2 batEnd;
                BatSegment(Mathf.Lerp(fromAngle, toAngle, t), out batBegin, out batEnd);
                float distance = (point - NearestOnSegment(point, batBegin, batEnd)).magnitude;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    meeting = t;
                }
            }
            return bestDistance <= reach;
        }

        private static Vector2 NearestOnSegment(Vector2 point, Vector2 begin, Vector2 end)
        {
            Vector2 segment = end - begin;
            float lengthSquared = segment.sqrMagnitude;
            if (lengthSquared <= 0.0f)
            {
                return begin;
            }
            float t = Mathf.Clamp01(Vector2.Dot(point - begin, segment) / lengthSquared);
            return begin + segment * t;
        }

        private static Vector2 Rotate(Vector2 vector, float angle)
        {
            float cos = Mathf.Cos(angle);
            float sin = Mathf.Sin(angle);
            return new Vector2(vector.x * cos - vector.y * sin, vector.x * sin + vector.y * cos);
        }
    }
}
