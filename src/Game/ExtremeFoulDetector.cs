/*
 * Decides whether a foul ball bounced far from the fence and, if so, starts a set of action timers
 * that hold back the end of the play. CheckForExtremeFoulAndSetFlags stores the caller's timer
 * list, runs the geometric test on the ball's trajectory and starts each timer on a positive
 * result. ReadyToEndPlay then stays false until every timer reports finished. Update advances the
 * stored timers each frame and draws optional debug lines. ResetFlags clears the result but keeps
 * the stored list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class ExtremeFoulDetector : MonoBehaviour
    {
        #region Public Members

        [SerializeField]
        private Vector3 _centerOfField;
        [SerializeField]
        private float _exclusionAngle;

        /// <summary>
        /// Distance from the fence point, along the ray from the field centre through the bounce,
        /// that a bounce must exceed; it is compared squared.
        /// </summary>
        [SerializeField]
        private float _extremeDistanceThreshold = 13.0f;

        [SerializeField]
        private bool _drawHitDebugging;
        [SerializeField]
        private bool _drawExclusionAngle;
        [SerializeField]
        private bool _drawRegionPreview;

        [SerializeField]
        private Color _centerOfFieldToWallColor;
        [SerializeField]
        private Color _thresholdIndicatorColor;
        [SerializeField]
        private Color _offsetFromWallColor;
        [SerializeField]
        private Color _exclusionAngleDebugColor;
        [SerializeField]
        private Color _thresholdRegionColor;

        #endregion Public Members

        #region Private Members

        private bool _extremeFoulJustHit;

        private Vector3 _firstBouncePoint;
        private Vector3 _wallIntersectionPoint;

        /// <summary>
        /// Replaced by the caller's list on each check. Update ticks whatever list is held, even
        /// when the last play was not extreme.
        /// </summary>
        private List<ActionTimer> _actionTimers = new List<ActionTimer>();

        private bool _canDrawHitDebugging = false;
        private bool _playIsExtremeFoul = false;

        #endregion Private Members

        #region Built-In Methods

        private void Awake()
        {
            // Flattened to the same height as the bounce point and the home-plate direction, so
            // the angle and distance work in one horizontal plane.
            _centerOfField.y = 0.1f;
        }

        #endregion Built-In Methods

        #region Public Methods

        public bool PlayIsExtremeFoul
        {
            get
            {
                return _playIsExtremeFoul;
            }
        }

        public void ResetFlags()
        {
            _playIsExtremeFoul = false;
        }

        public void CheckForExtremeFoulAndSetFlags(Baseball baseball, List<ActionTimer> actionTimers)
        {
            // The caller's list object itself is stored, so Update ticks the caller's own timers.
            _actionTimers = actionTimers;
            _playIsExtremeFoul = IsExtremeFoul(baseball);

            if (_playIsExtremeFoul)
            {
                foreach (ActionTimer timer in _actionTimers)
                {
                    timer.Start();
                }
            }
        }

        public bool ReadyToEndPlay
        {
            get
            {
                // When the play is not extreme, the timers are ignored and the play may end at
                // once; an empty list also yields true.
                if (_playIsExtremeFoul)
                {
                    foreach (ActionTimer timer in _actionTimers)
                    {
                        if (!timer.IsFinished)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        #endregion Public Methods

        #region Private Methods

        private bool IsExtremeFoul(Baseball baseball)
        {
            // Cleared first so hit debugging is drawn only for bounces that pass the exclusion
            // test.
            _canDrawHitDebugging = false;

            // Only a ball with a nonzero FoulTrigger whose bounce is not inside goes on to the
            // geometric test.
            if (baseball.FoulTrigger == 0)
            {
                return false;
            }

            BaseballTrajectory trajectory = baseball.Trajectory;

            if (trajectory.BounceInside)
            {
                return false;
            }
            
            _firstBouncePoint = trajectory.GetPosition(trajectory.FirstBounceTime);
            _firstBouncePoint.y = 0.1f;

            //first bounce with exclusion angles
            Vector3 inFrontOfHomePlate = SimMathConstants.InFrontOfHomePlate;
            inFrontOfHomePlate.y = 0.1f;

            //Is it within the exclusion angle? Exit the test.
            if (Vector3.Angle(inFrontOfHomePlate, _firstBouncePoint.normalized) < _exclusionAngle / 2.0f)
            {
                return false;
            }

            _canDrawHitDebugging = true;

            //next, figure out what wall direction this hit went
            RaycastHit fenceHit;

            // The fence ray starts at the field centre and passes through the bounce point,
            // reduced to its XZ direction for the cast.
            Vector3 fenceDirection = (_firstBouncePoint - _centerOfField).normalized;
            Vector2 fenceDirectionAsVector2 = new Vector2(fenceDirection.x, fenceDirection.z);

            bool castedFence = FenceUtils.CastFence(_centerOfField, fenceDirectionAsVector2, out fenceHit);
            if (castedFence)
            {

                _wallIntersectionPoint = fenceHit.point;
                
                // then calculate where it is from that wall and see if its a given distance past it
                float magnitude = (_wallIntersectionPoint - _firstBouncePoint).sqrMagnitude;
                float extremeDistSquare = _extremeDistanceThreshold * _extremeDistanceThreshold;


                if (magnitude > extremeDistSquare)
                {
                    return true;
                }
            }

            // A cast that misses the fence leaves the result false.
            return false;
        }

        #endregion Private Methods

        #region Debug and tools

        /// <summary>
        /// The debug lines are drawn only while their flags are set, but the timer loop at the end
        /// runs every frame.
        /// </summary>
        void Update()
        {
            //draw exclusion angle
            if (_drawExclusionAngle)
            {
                float angle = _exclusionAngle / 2.0f;

                // The factor only makes the cone edges long enough to see; each edge is rotated by
                // half the angle either way around the vertical axis.
                Vector3 start = SimMathConstants.InFrontOfHomePlate * 800.0f;

                Debug.DrawLine(Vector3.zero, (Quaternion.Euler(0, -angle, 0) * start), _exclusionAngleDebugColor);
                Debug.DrawLine(Vector3.zero, (Quaternion.Euler(0, angle, 0) * start), _exclusionAngleDebugColor);
            }

            //draw the region via the cast
            if (_drawRegionPreview)
            {
                // One fence cast per degree draws the threshold band outward from the wall all
                // around the field.
                for (int i = 0; i < 360; i++)
                {
                    Vector3 dir = Quaternion.Euler(0, i, 0) * Vector3.forward;
                    RaycastHit hit;
                    bool castedFence = FenceUtils.CastFence(_centerOfField, new Vector2(dir.x, dir.z), out hit);


                    if (castedFence)
                    {
                        Debug.DrawLine(hit.point, hit.point + (dir * _extremeDistanceThreshold), _thresholdRegionColor);
                    }
                }
            }

            //draw debugging
            if (_drawHitDebugging && _canDrawHitDebugging)
            {

                Vector3 fenceDirection = (_firstBouncePoint - _centerOfField).normalized;
                Debug.DrawLine(_centerOfField, _wallIntersectionPoint, _centerOfFieldToWallColor);
                Debug.DrawLine(_wallIntersectionPoint, _wallIntersectionPoint + (fenceDirection * _extremeDistanceThreshold), _thresholdIndicatorColor);
                Debug.DrawLine(_firstBouncePoint, _wallIntersectionPoint, _offsetFromWallColor);
            }

            foreach (ActionTimer timer in _actionTimers)
            {
                timer.Execute(Time.deltaTime);
            }
        }

        #endregion Debug and tools
    }
}
