/*
 * Precomputes a ball's whole flight at construction as an ordered list of timed segments:
 * ballistic bounces, then rolling stretches with occasional small hops, then a resting point whose
 * end time is infinite. Each step reads and rewrites one shared TrajectoryCalculationContext
 * (start time, position, velocity, restitution, roll deceleration, current fence event), so every
 * segment begins where the previous one left it. Fence crossings come from the game model's fence
 * collision system; a crossing that hits the fence reflects the ball, while one that clears it is
 * recorded as an outside event and stops the bouncing unless the path is restrained to the field.
 * Once the segments exist, catch zones are built per catch zone type from the times each segment
 * passes the type's minimum and maximum catch heights, cut off at the outside time. Time-based
 * queries scan the segments in order for the first one whose interval contains the time.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using GameFramework;

namespace Game
{
    public class BaseballTrajectory
    {
        /// <summary>
        /// Fence crossings in the order they were found while building segments; the first and last
        /// entries drive FenceHit, BounceInside, TerminateOutside and OutsideTime.
        /// </summary>
        private List<FenceEvent> _fenceEvents = new List<FenceEvent>();
		
		/// <summary>
		/// Counts rolling hops already added; it is compared with `&lt;=` before being incremented,
		/// so a RollingMaxBounceCount of 2 allows hops while the count is 0, 1 and 2, three in all.
		/// </summary>
		int _rollingBounceCount;

        float _startTime;
        /// <summary>
        /// Captured from the context before ComputeBounce starts mutating it, so it keeps the
        /// launch direction.
        /// </summary>
        Vector2 _startHorizontalVelocity;
	
        /// <summary>
        /// Bounces are skipped once speed is at or below 0.01; the test compares squared values so
        /// no square root is needed.
        /// </summary>
        float kSpeedEpsilon = 0.01f;
        /// <summary>
        /// FenceHitTest starts its ray half of this value (0.25) away from the ball on the normal
        /// side.
        /// </summary>
        public static readonly float kFenceHitprecision = .5f;
	
        /// <summary>
        /// Segments in time order, each starting where the previous ended; after construction the
        /// last one is the resting point with an infinite EndTime.
        /// </summary>
        List<BaseballSubTrajectory> _subTrajectories = new List<BaseballSubTrajectory>();
	
        bool _constrainedToField;
	
        /// <summary>
        /// One list per catch zone type, indexed by the enum value; every entry is created in
        /// ComputeCatchZones.
        /// </summary>
        List<CatchZone>[] _catchZonesPerType = new List<CatchZone>[(int)eCatchZoneType.Count];
	
        /// <summary>
        /// Positive infinity means no cap; any other value limits each bounce after the first.
        /// </summary>
        float _maxBounceHeight;
	
        /// <summary>
        /// Scaling velocity by f and gravity by f squared keeps the same path but runs it f times
        /// as fast: with f = 0.5 the velocity is halved and gravity quartered, so the ball passes
        /// the same points in twice the time. When slowDownBeforeFence is false, horizontal
        /// restitution starts at 1 so the first landing keeps its horizontal speed until a surface
        /// tag replaces it.
        /// </summary>
        public BaseballTrajectory(
            Vector3 startPosition,
            Vector3 startVelocity,
            float startTime,
            float gravity,
            BallConstants ballConstants,
            bool useSlowdownFactor,
            bool slowDownBeforeFence,
            float maxBounceHeight = float.PositiveInfinity,
            bool constrainedToField = false,
            Vector3 offsetVelocity = default(Vector3),
            bool useThrowBallPhysic = false)
        {
            constrainedToField =false;
            _maxBounceHeight = maxBounceHeight;
            BallConstants = ballConstants;
            _constrainedToField = constrainedToField;
            _startTime = startTime;

            float velocityFactor = useSlowdownFactor ? ballConstants.HitSpeedFactor : 1.0f;
            float gravityFactor = velocityFactor * velocityFactor;


            // Thrown balls and hit balls read different physics contexts; the chosen one supplies
            // surface restitution, roll deceleration, minimum roll speed and detection distances
            // for every later segment.
            BallPhysicsContext bpc = null; 
            if (useThrowBallPhysic)
            {
                bpc = ManagerSingleton<BallGameModel>.Instance.ThrownBallPhysicsContext;
            }
            else
            {
                bpc = ManagerSingleton<BallGameModel>.Instance.BallPhysicsContext;
            }

            var context = new TrajectoryCalculationContext(
                startPosition,
                startVelocity * velocityFactor,
                startTime,
                gravity * gravityFactor,
                slowDownBeforeFence ? BallConstants.HRestitution : 1.0f,
                BallConstants.VRestitution, BallConstants.RollDeceleration, bpc,
                offsetVelocity);
		
            //	FIX CF-A-86 foul ball straight instead of going left
            _startHorizontalVelocity = context.StartHorizontalVelocity;
		
            // ComputeCatchZones must run second: it reads the finished segment list, and
            // OutsideTime, which depends on the fence events and EndTime that ComputeBounce
            // produces.
            ComputeBounce(context);
            ComputeCatchZones();
        }
		
        #region Properties
	
        public List<BaseballSubTrajectory> SubTrajectory
        {
            get
            {
                return _subTrajectories;
            }
        }

        // Computed properties

        public FenceEvent FirstFenceEvent
        {
            get
            {
                FenceEvent fenceEvent = null;
                if (_fenceEvents.Count >= 1)
                {
                    fenceEvent = _fenceEvents[0];
                }
                return fenceEvent;
            }
        }

        public FenceEvent LastFenceEvent
        {
            get
            {
                FenceEvent fenceEvent = null;
                if (_fenceEvents.Count >= 1)
                {
                    fenceEvent = _fenceEvents[_fenceEvents.Count - 1];
                }
                return fenceEvent;
            }
        }
	
        /// <summary>
        /// The last segment is the resting point, whose EndTime is infinite, so this returns its
        /// StartTime, the moment the ball comes to rest. ComputeBounce appends that segment every
        /// time, so the list is not empty after construction.
        /// </summary>
        public float EndTime
        {
            get
            {
                int lastSubTrajectoryIndex = _subTrajectories.Count;
                BaseballSubTrajectory lastSubTrajectory = _subTrajectories[lastSubTrajectoryIndex - 1];
                return (float.IsInfinity(lastSubTrajectory.EndTime)) ? lastSubTrajectory.StartTime : lastSubTrajectory.EndTime;
            }
        }
		
        /// <summary>
        /// Starts from 0, so segments that never rise above the ground report a maximum height of
        /// 0.
        /// </summary>
        public float GetMaxHeight()
        {
            float maxHeight = 0.0f;
            foreach (BaseballSubTrajectory subTrajectory in _subTrajectories)
            {
                float height = subTrajectory.GetMaxHeight();
                if (maxHeight < height)
                {
                    maxHeight = height;
                }
            }
            return maxHeight;
        }
		
        /// <summary>
        /// Evaluates the last segment, the resting point, at its EndTime, which is positive
        /// infinity.
        /// </summary>
        public Vector3 GetEndPosition()
        {
            BaseballSubTrajectory subTrajectory = _subTrajectories.Last();
            return subTrajectory.GetPosition(subTrajectory.EndTime);
        }

        public float FirstFenceTime
        {
            get
            {
                float time = Mathf.Infinity;
                if (FirstFenceEvent != null)
                {
                    time = FirstFenceEvent.Time;
                }
                return time;
            }
        }

        /// <summary>
        /// True only when the last fence event has a finite time earlier than the rest time and did
        /// not hit the fence, i.e. the ball crossed the fence line over the top.
        /// </summary>
        public bool TerminateOutside
        {
            get
            {
                bool outside = false;
                if (LastFenceEvent != null)
                {
                    if (LastFenceEvent.Time != Mathf.Infinity)
                    {
                        if (LastFenceEvent.Time < EndTime)
                        {
                            outside = !LastFenceEvent.Collide;
                        }
                    }
                }
                return outside;
            }
        }

        /// <summary>
        /// Positive infinity when the ball stays inside; IsOutsideAtTime and CreateInsideCatchZone
        /// compare against it to cut catch zones off.
        /// </summary>
        public float OutsideTime
        {
            get
            {
                float time = Mathf.Infinity;
                if (TerminateOutside)
                {
                    time = LastFenceEvent.Time;
                }
                return time;
            }
        }

        /// <summary>
        /// An index outside the list gives null rather than throwing.
        /// </summary>
        public FenceEvent GetFenceEvent(int index)
        {
            FenceEvent fenceEvent = null;
            if (index >= 0 && index < _fenceEvents.Count)
            {
                fenceEvent = _fenceEvents[index];
            }
            return fenceEvent;
        }


        BallConstants BallConstants { get; set; }
		
        #endregion

        #region Bounce
        /// <summary>
        /// Adds at most BounceCount airborne segments. A bounce below the speed epsilon adds
        /// nothing and leaves the context untouched, so the remaining iterations skip too and
        /// control falls through to rolling. Whatever position and time the last step left in the
        /// context become the resting segment.
        /// </summary>
        void ComputeBounce(TrajectoryCalculationContext context)
        {
            bool done = false;
            for (int bounceIndex = 0; bounceIndex < BallConstants.BounceCount && !done; ++bounceIndex)
            {
                if (context.StartVelocity.sqrMagnitude > kSpeedEpsilon * kSpeedEpsilon)
                {
                    // The first flight keeps its launch velocity; the cap only reshapes later
                    // bounces.
                    if (_maxBounceHeight != float.PositiveInfinity && bounceIndex > 0)
                    {
                        context.StartVelocity = BallisticTrajectory.LimitToMaximumHeight(context.StartPosition, context.StartVelocity, context.Gravity, _maxBounceHeight);
                    }

                    // Only the first flight of a hit ball uses the dynamic trajectory that takes
                    // the offset velocity; every later bounce is a plain ballistic arc.
                    bool useDynamicTraj = bounceIndex == 0 && IsEnabledForHit();
                    BaseballSubTrajectory subTrajectory;
                    done = CreateSubTrajectory(context, out subTrajectory, _constrainedToField, useDynamicTraj);
                    _subTrajectories.Add(subTrajectory);
                    if (done)
                    {
                        break;
                    }
                }
            }

            // Rolling is skipped when a bounce ended outside the fence, so that ball rests where
            // it landed.
            if (!done)
            {
                CreateRollingTrajectory(context);
            }

            // the ball rests at its last position
            BaseballSubTrajectory restingSubTrajectory = new BaseballSubTrajectory(context.StartTime, new PointTrajectory(context.StartPosition));
            restingSubTrajectory.EndTime = float.PositiveInfinity;
            _subTrajectories.Add(restingSubTrajectory);
        }
        #endregion
	
        #region Fence
        /// <summary>
        /// The ray starts 0.25 from the ball along the fence normal and is cast against the normal
        /// for up to 2 units on the Fence layer, so it reports whether fence geometry is actually
        /// in front of the ball at that height rather than just the fence line being crossed.
        /// </summary>
        bool FenceHitTest(Vector3 ballPosition, Vector3 normal)
        {
            Vector3 direction = -normal.normalized;

            Vector3 offset = direction * (kFenceHitprecision / 2.0f);	

            Vector3 position = ballPosition - offset;
		
            RaycastHit hit;
            bool collide = Physics.Raycast(
                new Ray(position, direction),
                out hit,
                2.0f,
                1 << LayerMask.NameToLayer("Fence"));
		
            return collide;
        }
        #endregion
	
        #region SubTrajectory
		
        /// <summary>
        /// Solves the segment for ground height and takes the second root as the landing time,
        /// relative to the segment start. The fence check then picks one of three outcomes: hit the
        /// fence, cross it, or land with no fence event. Returns true only when the ball crosses
        /// the fence and is not restrained to the field.
        /// </summary>
        bool CreateSubTrajectory(
            TrajectoryCalculationContext context,
            out BaseballSubTrajectory subTrajectory,
            bool restrainToField,
            bool useDynamicTraj)
        {
            bool done = false;

            ITrajectory solvedTrajectory;
            if (useDynamicTraj)
            {
                solvedTrajectory = new DynamicBallisitcTrajectory(context.StartPosition, context.StartVelocity,
                    context.Gravity, context.OffsetVelocity);
            }
            else
            {
                solvedTrajectory = new BallisticTrajectory(context.StartPosition, context.StartVelocity, context.Gravity);
            }

            float firstSolution;
            float secondSolution;
            solvedTrajectory.Solve(0, out firstSolution, out secondSolution);
		
            subTrajectory = new BaseballSubTrajectory(context.StartTime, solvedTrajectory);
		
            // Converts the local landing time into absolute game time; the fence time,
            // FenceEvent.LocalTime and secondSolution are local, FenceTime and endTime absolute.
            float endTime = context.StartTime + secondSolution;
            Vector2 endPos = solvedTrajectory.GetPosition(secondSolution).ToVector2XZ();
		
            CreateFenceEvent(context, endPos, endTime, solvedTrajectory, false);

            //	If the side of the fence is hit.
            if (context.FenceValid)
            {
                if (context.FenceEvent.Collide)
                {
                    Vector3 fencePosition = solvedTrajectory.GetPosition(context.FenceEvent.LocalTime);
                    endTime = context.FenceTime;

                    subTrajectory.EndTime = endTime;
				
                    // Pushes the restart point 0.01 back along the normal so the next segment does
                    // not begin inside the fence collider; the next segment starts in mid-air from
                    // there with the reflected velocity.
                    context.StartPosition = fencePosition + context.FenceEvent.Normal * 0.01f;
                    context.StartVelocity = ReflectVelocityOnFence(context, subTrajectory);
                }
                else // collide outside
                {
                    float endTrajectoryTime = secondSolution;
                    Vector3 endPosition = solvedTrajectory.GetPosition(endTrajectoryTime);
				
                    if (restrainToField)
                    {
                        // endTime minus FenceTime is how long the ball would fly past the fence;
                        // backing that off plus 0.1 lands it just inside. Example: landing at
                        // local 3.0 with the crossing 0.5 earlier gives 3.0 - 0.5 - 0.1 = 2.4.
                        endTrajectoryTime = secondSolution - (endTime - context.FenceTime) - 0.1f;
                        endPosition = solvedTrajectory.GetPosition(endTrajectoryTime);
                        endPosition.y = 0.0f;
					
                        // The end point is pinned to the ground, and a new launch velocity is
                        // solved so a fresh arc from the same start reaches that point with the
                        // original horizontal velocity.
                        Vector3 startVelocity = BallisticTrajectory.GetLaunchVelocity(context.StartPosition, endPosition, context.StartVelocity.ToVector2XZ(), Physics.gravity.y);
					
                        BallisticTrajectory restrainedTrajectory = new BallisticTrajectory(context.StartPosition, startVelocity, context.Gravity);
					
                        subTrajectory = new BaseballSubTrajectory(context.StartTime, restrainedTrajectory);
                        endTime = context.StartTime + endTrajectoryTime;
                    }

                    subTrajectory.EndTime = endTime;

                    context.StartPosition = endPosition;
                    // Reflecting about the up vector negates only the vertical part, turning the
                    // downward landing velocity into an upward rebound before restitution.
                    context.StartVelocity = ApplyRestitution(context, Vector3.Reflect(solvedTrajectory.GetTangentialVelocity(endTrajectoryTime), Vector3.up));
                    done = !restrainToField;

                }
            }
            else // no fence hit
            {
                subTrajectory.EndTime = endTime;
                context.StartPosition = solvedTrajectory.GetPosition(secondSolution);

                Vector3 instantaneousVelocity;
                // The dynamic trajectory reports its instantaneous velocity; plain trajectories
                // use their tangential velocity at the landing root.
                DynamicBallisitcTrajectory dynamicTrajectory = solvedTrajectory as DynamicBallisitcTrajectory;
                if (dynamicTrajectory!=null)
                {
                    instantaneousVelocity = dynamicTrajectory.GetInstantaneousVelocity(secondSolution);
                }
                else
                {
                    instantaneousVelocity = solvedTrajectory.GetTangentialVelocity(secondSolution);
                }

                // Only the vertical component is flipped: (3, -4, 2) becomes (3, 4, 2), which
                // ApplyRestitution then scales.
                float newVerticalVelocity = Vector3.Reflect(instantaneousVelocity, Vector3.up).y;
                Vector2 newVelocityXZ = new Vector2(instantaneousVelocity.x, instantaneousVelocity.z);
                Vector3 newVelocity = newVelocityXZ.ToVector3XZ().WithY(newVerticalVelocity);

                context.StartVelocity = ApplyRestitution(context, newVelocity);
            }
			
            // After a fence hit this is the fence time, so the next segment begins at the impact
            // rather than at the landing.
            context.StartTime = endTime;

            return done;
        }
		
        /// <summary>
        /// Mirrors the segment's velocity at its end time across the fence normal and scales it by
        /// the game model's BallPhysicsContext FenceRestitution.
        /// </summary>
        Vector3 ReflectVelocityOnFence(TrajectoryCalculationContext context, BaseballSubTrajectory subTrajectory)
        {
            return Vector3.Reflect(subTrajectory.GetTangentialVelocity(subTrajectory.EndTime), context.FenceEvent.Normal) * ManagerSingleton<BallGameModel>.Instance.BallPhysicsContext.FenceRestitution;
        }
		
        /// <summary>
        /// Also rewrites the context's restitution from the surface tag under the ball, and those
        /// values carry over to later bounces; when no surface is found the previous values stay.
        /// Example: H 0.8, V 0.5 applied to (10, 6, 0) gives (8, 3, 0).
        /// </summary>
        Vector3 ApplyRestitution(TrajectoryCalculationContext context, Vector3 velocity)
        {
            RaycastHit hit;

            bool surfaceBelowBall = CastSurfaceBelowBall(context.ballPhysicContext,context.StartPosition, out hit);
		
            if (surfaceBelowBall)
            {
                context.VRestitution = GetVRestitutionByTag(context, hit.collider.tag);
                context.HRestitution = GetHRestitutionByTag(context, hit.collider.tag);
            }

            Vector2 horizontalVelocity = velocity.ToVector2XZ() * context.HRestitution;
            float verticalVelocity = velocity.y * context.VRestitution;
            return new Vector3(horizontalVelocity.x, verticalVelocity, horizontalVelocity.y);

        }
		
        /// <summary>
        /// Solves a/2·t² + v·t = distance and keeps the first root the solver returns; with no
        /// acceleration it uses distance/speed, returns 0 for zero distance at non-positive speed,
        /// and otherwise infinity.
        /// </summary>
        float ComputeTravelTime(float distance, float speed, float acceleration)
        {
            float travelTime = Mathf.Infinity;
            if (acceleration!=0)
            {
                // compute time from distance and speed 
                // speed = speed0 + a*t => a/2 * t2 + speed0 * t + 0 = distance
                float time = 0.0f;
                float otherTime = 0.0f;
                QuadraticEquation quadratic = new QuadraticEquation(acceleration / 2.0f, speed, 0);
                uint solutions = quadratic.Solve(distance, out otherTime, out time);
                if (solutions > 0)
                {
                    travelTime = otherTime;
                }
            }
            else if (speed > 0)
            {
                travelTime = distance / speed;
            }
            else if (distance == 0)
            {
                travelTime = 0;
            }
            return travelTime;
        }
		
        /// <summary>
        /// The ray starts half the detection distance above the ball and reaches the same distance
        /// down, so with a distance of 1 it finds surfaces from 0.5 above to 0.5 below the ball.
        /// </summary>
        bool CastSurfaceBelowBall(BallPhysicsContext physicContext, Vector3 startPosition, out RaycastHit hit)
        {
             return Physics.Raycast(
                new Ray(new Vector3(startPosition.x, startPosition.y + 0.5f * physicContext.SurfaceDetectionDistance, startPosition.z), 
                Vector3.down), 
                out hit, 
                physicContext.SurfaceDetectionDistance);
        }
		
        /// <summary>
        /// Works on horizontal speed only. Below MinRollVelocity it adds nothing and leaves the
        /// context as it is, so the resting segment begins there. A hop or a fence hit recurses
        /// through CreateRollingBounceTrajectory or itself, so the chain continues until speed, the
        /// hop limits or the segment cap stop it.
        /// </summary>
        void CreateRollingTrajectory(TrajectoryCalculationContext context)
        {

            Vector3 startVelocityXYZ = context.StartVelocity.WithY(0.0f);
            float startVelocity = startVelocityXYZ.magnitude;
		
            if (startVelocity >= context.ballPhysicContext.MinRollVelocity)
            {
                startVelocityXYZ = startVelocityXYZ.normalized * startVelocity;
                context.StartVelocity = startVelocityXYZ;

                RaycastHit hit;
                bool surfaceBelowBall = CastSurfaceBelowBall(context.ballPhysicContext, context.StartPosition, out hit);
                if (surfaceBelowBall)
                {
                    // The surface under the start point fixes both the surface type used to spot
                    // later surface changes and the deceleration for this stretch.
                    context.ContactSurface = GetContactSurfaceByTag(hit.collider.tag);
                    context.RollDeceleration = GetRollDecelerationByMaterial(context, hit.collider.tag);
                }

                RollingTrajectory rollingTrajectory = new RollingTrajectory(context.StartPosition, context.StartVelocity, context.RollDeceleration);
                BaseballSubTrajectory subTrajectory = new BaseballSubTrajectory(context.StartTime, rollingTrajectory);

                // The roll ends once speed has decayed to MinRollVelocity, not at zero.
                float travelTime = rollingTrajectory.GetTimeAtSpeed(context.ballPhysicContext.MinRollVelocity);

                subTrajectory.EndTime = context.StartTime + travelTime;

                float newEndTime;
                // Passing rolling = true makes any fence crossing count as a hit without the
                // raycast test.
                bool fenceCollision = DetectFenceCollisionAndGetNewEndtime(context, travelTime, rollingTrajectory, true, out newEndTime);

                if (newEndTime < subTrajectory.EndTime)
                {
                    subTrajectory.EndTime = newEndTime;
                }

                bool hasBounced = false;
                float bounceVerticalVelocity = 0.0f;
                float currentTime = subTrajectory.StartTime;
                // The first time-based hop is placed at a random point between 0 and BallJumpRate
                // after the roll starts.
                float nextJumpTime = subTrajectory.StartTime + UnityEngine.Random.Range(0, ManagerSingleton<BallGameModel>.Instance.BallPhysicsContext.BallJumpRate);
                // Hops are only considered when the roll started faster than BallJumpMinSpeed.
                if (startVelocity > ManagerSingleton<BallGameModel>.Instance.BallPhysicsContext.BallJumpMinSpeed)
                {
                    // Samples the roll every SurfaceDetectionResolution seconds, stopping 0.001
                    // before the end, until a hop triggers.
                    while (currentTime < subTrajectory.EndTime - 0.001f && !hasBounced)
                    {
                        // `&&` binds tighter than `||`, so this reads (surface found and its type
                        // differs from the contact surface) or the random hop time has been
                        // reached.
                        if (CastSurfaceBelowBall(context.ballPhysicContext, subTrajectory.GetPosition(currentTime), out hit) && context.ContactSurface != GetContactSurfaceByTag(hit.collider.tag) || currentTime >= nextJumpTime)
                        {
                            if (startVelocity > ManagerSingleton<BallGameModel>.Instance.BallPhysicsContext.BallJumpScaleStartSpeed)
                            {
                                bounceVerticalVelocity = ManagerSingleton<BallGameModel>.Instance.BallPhysicsContext.RollingBounceVerticalVelocity;
                            }
                            else
                            {

                                // Below the full-hop speed the hop height scales linearly: with
                                // min 5, full 15 and start speed 10, scale is (10 - 5) / (15 - 5)
                                // = 0.5, so half of BallJumpVelocity.
                                float currentJumpToMinSpeedDifference = startVelocity - ManagerSingleton<BallGameModel>.Instance.BallPhysicsContext.BallJumpMinSpeed;
                                float scaleJumpToMinSpeedDifference = ManagerSingleton<BallGameModel>.Instance.BallPhysicsContext.BallJumpScaleStartSpeed - ManagerSingleton<BallGameModel>.Instance.BallPhysicsContext.BallJumpMinSpeed;    
                                float scale = Mathf.Max(0, currentJumpToMinSpeedDifference / scaleJumpToMinSpeedDifference);
                                bounceVerticalVelocity = ManagerSingleton<BallGameModel>.Instance.BallPhysicsContext.BallJumpVelocity * scale;
                            }
                            hasBounced = true;
                            break;
                        }

                        currentTime += ManagerSingleton<BallGameModel>.Instance.BallPhysicsContext.SurfaceDetectionResolution;
                    }
                }

                _subTrajectories.Add(subTrajectory);

                // A hop also requires that the count of segments so far stays within
                // MaximumTrajectoryCount; otherwise a fence hit or a plain stop ends the roll.
                if (hasBounced
                    && _rollingBounceCount <= this.BallConstants.RollingMaxBounceCount
                    && _subTrajectories.Count <= context.ballPhysicContext.MaximumTrajectoryCount)
                {
                    // The roll is cut at the sampled hop time, and the hop starts from that point
                    // with the roll's velocity there.
                    subTrajectory.EndTime = currentTime;
                    _rollingBounceCount++;

                    context.StartTime = currentTime;
                    context.StartPosition = subTrajectory.GetPosition(currentTime);
                    context.StartVelocity = subTrajectory.GetTangentialVelocity(currentTime);

                    CreateRollingBounceTrajectory(context, bounceVerticalVelocity);
                }
                else if (fenceCollision)
                {
                    // At a fence the roll ends at impact, the ball is pushed off the fence with
                    // reflected velocity, and a new roll starts from there.
                    subTrajectory.EndTime = newEndTime;
				
                    SetContextOnFenceCollision(context, subTrajectory);
                    CreateRollingTrajectory(context);
                }
                else
                {
                    // Leaves the context at the stop point so ComputeBounce places the resting
                    // segment there.
                    context.StartTime = subTrajectory.EndTime;
                    context.StartPosition = subTrajectory.GetPosition(subTrajectory.EndTime);
                }
            }
        }

        /// <summary>
        /// Unknown tags keep the context's current deceleration; FieldRedSlag uses the grass
        /// deceleration value.
        /// </summary>
        private float GetRollDecelerationByMaterial(TrajectoryCalculationContext context, string surfaceTag)
        {
            float acceleration = context.RollDeceleration;
            switch (surfaceTag)
            {
                case "FieldDirt":
                    acceleration = context.ballPhysicContext.DirtRollDeceleration;
                    break;
                case "FieldGrass":
                    acceleration = context.ballPhysicContext.GrassRollDeceleration;
                    break;
                case "FieldRedSlag":
                    acceleration = context.ballPhysicContext.GrassRollDeceleration;
                    break;
                default:
                    acceleration = context.RollDeceleration;
                    break;

            }
            return acceleration;
        }


        /// <summary>
        /// Tags other than the three field surfaces map to None.
        /// </summary>
        private SurfaceType GetContactSurfaceByTag(string surfaceTag)
        {
            SurfaceType type = SurfaceType.None;
            switch (surfaceTag)
            {
                case "FieldDirt":
                    type = SurfaceType.Dirt;
                    break;
                case "FieldGrass":
                    type = SurfaceType.Grass;
                    break;
                case "FieldRedSlag":
                    type = SurfaceType.Redslag;
                    break;
                default:
                    type = SurfaceType.None;
                    break;

            }
            return type;
        }

        /// <summary>
        /// FieldRedSlag shares the dirt value; unknown tags keep the context's current restitution.
        /// </summary>
        private float GetVRestitutionByTag(TrajectoryCalculationContext context, string surfaceTag)
        {
            float resti = context.VRestitution;
            switch (surfaceTag)
            {
                case "FieldDirt":
                    resti = context.ballPhysicContext.DirtVRestitution;
                    break;
                case "FieldGrass":
                    resti = context.ballPhysicContext.GrassVRestitution;
                    break;
                case "FieldRedSlag":
                    resti = context.ballPhysicContext.DirtVRestitution;
                    break;
                default:
                    resti = context.VRestitution;
                    break;

            }
            return resti;
        }

        /// <summary>
        /// Same mapping as the vertical lookup, for horizontal restitution.
        /// </summary>
        private float GetHRestitutionByTag(TrajectoryCalculationContext context, string surfaceTag)
        {
            float resti = context.HRestitution;
            switch (surfaceTag)
            {
                case "FieldDirt":
                    resti = context.ballPhysicContext.DirtHRestitution;
                    break;
                case "FieldGrass":
                    resti = context.ballPhysicContext.GrassHRestitution;
                    break;
                case "FieldRedSlag":
                    resti = context.ballPhysicContext.DirtHRestitution;
                    break;
                default:
                    resti = context.HRestitution;
                    break;

            }
            return resti;
        }
		
        bool IsEnabledForHit()
        {
            return ManagerSingleton<BallGameModel>.Instance.Baseball.IsHit;
        }
		
        #endregion
	
        #region FenceEvent
		
        /// <summary>
        /// Clears the context's fence event first, so after this call FenceEvent only reflects the
        /// segment just tested. The fence collision system gets the segment's ground start, end
        /// point and duration; an event is stored only if it falls no later than endTime plus
        /// 0.001, and it counts as a hit when rolling or when FenceHitTest finds fence at the
        /// crossing point.
        /// </summary>
        void CreateFenceEvent(TrajectoryCalculationContext context, Vector2 endPos, float endTime, ITrajectory trajectory, bool rolling)
        {
            context.FenceEvent = null;

            //	FIX CF-A-4 ball intercepted by player standing near fence
            //	because raycast new starting position was inside fence collider 
            Vector2 startPos = context.StartPositionGround.ToVector2XZ();
            LineSegment closestSegmentCrossingTheFence;
            TimeNormalCollision timeNormalCollider = ManagerSingleton<BallGameModel>.Instance.fenceCollisionSystem.CrossTheFence(startPos, endPos, endTime - context.StartTime, trajectory, out closestSegmentCrossingTheFence);
		
            if (timeNormalCollider != null)
            {
                FenceEvent fenceEvent = null;

                float localEventTime = timeNormalCollider.Time;
                float eventTime = context.StartTime + localEventTime;
                Vector3 normal = timeNormalCollider.Normal.ToVector3XZ().normalized;
                Vector3 fencePosition = trajectory.GetPosition(localEventTime);

                fenceEvent = new FenceEvent(eventTime, normal, localEventTime);
                fenceEvent.ClosestSegmentCrossingTheFence = closestSegmentCrossingTheFence;
                if (fenceEvent.Time <= endTime + 0.001f &&(rolling || FenceHitTest(fencePosition, normal)))
                {
                    fenceEvent.Collide = true;
                    _fenceEvents.Add(fenceEvent);
                    context.FenceEvent = fenceEvent;
                }
                else
                {
                    if (fenceEvent.Time <= endTime + 0.001f)
                    {
                        _fenceEvents.Add(fenceEvent);
                        context.FenceEvent = fenceEvent;
                    }
                }
            }
        }
        #endregion
		
        #region CactchZone

        /// <summary>
        /// Which catch height a segment crosses and whether it is moving up or down at that moment.
        /// </summary>
        enum eCatchZoneIntersectionType
        {
            MinUp,
            MinDown,
            MaxUp,
            MaxDown
        };
   
        /// <summary>
        /// For each type, solves every segment for its min and max catch heights, widened by 0.001,
        /// and labels each root by the sign of the vertical velocity there. Up through min opens a
        /// zone and up through max closes it; down through max opens one and down through min
        /// closes it, so one arc that peaks above the band can yield two zones.
        /// </summary>
        void ComputeCatchZones()
        {		
            Dictionary<eCatchZoneIntersectionType, float> intersectionSolutions = new Dictionary<eCatchZoneIntersectionType, float>();
		
            for (eCatchZoneType catchZoneType = 0; catchZoneType < eCatchZoneType.Count; ++catchZoneType)
            {
                var currentCatchZones =_catchZonesPerType[(int)catchZoneType] =  new List<CatchZone>();
			
                float minHeight = BallConstants.GetMinCatchHeight(catchZoneType) - 0.001f;
                float maxHeight = BallConstants.GetMaxCatchHeight(catchZoneType) + 0.001f;

                for (int subTrajectoryIndex = 0; subTrajectoryIndex < _subTrajectories.Count; ++subTrajectoryIndex)
                {
                    BaseballSubTrajectory subTrajectory = _subTrajectories[subTrajectoryIndex];
                    float[] firstMinHeightSolutions = new float[2];
                    uint minHeightSolutionCount = subTrajectory.Solve(minHeight, out firstMinHeightSolutions[0], out firstMinHeightSolutions  [1]);
				
                    float[] maxHeightSolutions = new float[2];
                    uint maxHeightSolutionCount = subTrajectory.Solve(maxHeight, out maxHeightSolutions[0], out maxHeightSolutions[1]);

                    if (minHeightSolutionCount + maxHeightSolutionCount == 0)
                    {
                        // if no solution then we just need to check if our start point is inside the catch zone
                        float subTrajectoryMiddleHeight = subTrajectory.GetPosition(subTrajectory.StartTime).y;
                        if ((subTrajectoryMiddleHeight >= minHeight) && (subTrajectoryMiddleHeight <= maxHeight))
                        {
                            CreateInsideCatchZone(catchZoneType, subTrajectory.trajectory, subTrajectory.StartTime, subTrajectory.EndTime);
                        }
                    }
                    else
                    {
                        intersectionSolutions.Clear();
                        // The dictionary keeps only the last root per label, so each label stands
                        // for a single crossing time.
                        for (int i = 0; i < 2; ++i) // try every solution
                        {
                            if (i < minHeightSolutionCount)
                            {
                                float solutionTime = firstMinHeightSolutions[i];
                                if (subTrajectory.GetTangentialVelocity(solutionTime).y > 0.0f)
                                {
                                    intersectionSolutions[eCatchZoneIntersectionType.MinUp] = solutionTime;
                                }
                                else
                                {
                                    intersectionSolutions[eCatchZoneIntersectionType.MinDown] = solutionTime;
                                }
                            }

                            if (i < maxHeightSolutionCount)
                            {
                                float solutionTime = maxHeightSolutions[i];
                                if (subTrajectory.GetTangentialVelocity(solutionTime).y > 0.0f)
                                {
                                    intersectionSolutions[eCatchZoneIntersectionType.MaxUp] = solutionTime;
                                }
                                else
                                {
                                    intersectionSolutions[eCatchZoneIntersectionType.MaxDown] = solutionTime;
                                }
                            }
                        }
					
                        float zoneStartTime;
                        float zoneEndTime;
                        // Entering from below: the zone ends at the upward max crossing, else at
                        // the downward min crossing, else at segment end. Example: up through min
                        // at t=1, up through max at 1.5 gives a zone from 1 to 1.5.
                        if (intersectionSolutions.TryGetValue(eCatchZoneIntersectionType.MinUp, out zoneStartTime))
                        {
                            if (!intersectionSolutions.TryGetValue(eCatchZoneIntersectionType.MaxUp, out zoneEndTime))
                            {
                                if (!intersectionSolutions.TryGetValue(eCatchZoneIntersectionType.MinDown, out zoneEndTime))
                                {
                                    zoneEndTime = subTrajectory.EndTime;
                                }
                            }
						
                            CreateInsideCatchZone(catchZoneType, subTrajectory.trajectory, zoneStartTime, zoneEndTime);
										
                        }
                        else
                        {
                            // With no upward min crossing the segment started inside the band, so
                            // the zone runs from segment start to the upward max crossing.
                            if (intersectionSolutions.TryGetValue(eCatchZoneIntersectionType.MaxUp, out zoneEndTime))
                            {
                                CreateInsideCatchZone(catchZoneType, subTrajectory.trajectory, subTrajectory.StartTime, zoneEndTime);
                            }
                        }

                        // Entering from above: example: down through max at t=3 and down through
                        // min at 3.5 gives a zone from 3 to 3.5; without the min crossing it lasts
                        // to segment end.
                        if (intersectionSolutions.TryGetValue(eCatchZoneIntersectionType.MaxDown, out zoneStartTime))
                        {
                            if (!intersectionSolutions.TryGetValue(eCatchZoneIntersectionType.MinDown, out zoneEndTime))
                            {
                                zoneEndTime = subTrajectory.EndTime;
                            }
                            CreateInsideCatchZone(catchZoneType, subTrajectory.trajectory, zoneStartTime, zoneEndTime);
                        }
                        else
                        {
                            // Starting inside and leaving downward gives a zone from segment
                            // start; it is skipped when an upward min crossing exists because the
                            // first branch already covered that exit.
                            if (intersectionSolutions.TryGetValue(eCatchZoneIntersectionType.MinDown, out zoneEndTime) && !intersectionSolutions.TryGetValue(eCatchZoneIntersectionType.MinUp, out zoneStartTime))
                            {
                                CreateInsideCatchZone(catchZoneType, subTrajectory.trajectory, subTrajectory.StartTime, zoneEndTime);
                            }
                        }
                    }
                }
            }
        }

        bool IsOutsideAtTime(float time)
        {
            return (time >= OutsideTime);
        }

        /// <summary>
        /// Zones starting at or after the outside time are dropped, and the rest are cut at it: a
        /// zone from 2 to 5 with the ball outside at 4 becomes 2 to 4. End points come from the
        /// whole trajectory's GetPosition, reduced to the ground plane.
        /// </summary>
        void CreateInsideCatchZone(eCatchZoneType type, ITrajectory trajectory, float startTime, float endTime)
        {
            // do not compute any catch zone once the baseball is outside
            if (!IsOutsideAtTime(startTime))
            {
                float limitedEndTime = Mathf.Min(endTime, OutsideTime);
                _catchZonesPerType[(int)type].Add(new CatchZone(trajectory, trajectory.HorizontalVelocity, GetPosition(startTime).ToVector2XZ(), startTime, GetPosition(limitedEndTime).ToVector2XZ(), limitedEndTime));
            }
        }
		
        void PrintCatchZones()
        {
        }

        static float ClampToTrajectory(float firstZoneEndTime, BaseballSubTrajectory timedTrajectory)
        {
            return Mathf.Clamp(firstZoneEndTime, timedTrajectory.StartTime, timedTrajectory.EndTime);
        }

        #endregion
        /// <summary>
        /// Clamps the time to the matching segment's end. With no matching segment, such as a time
        /// before the first segment starts, it returns the final resting position.
        /// </summary>
        public Vector3 GetPosition(float time)
        {
            var trajectory = GetSubTrajectory(time);

            if (trajectory!=null)
            {
                return trajectory.GetPosition(Mathf.Min(time, trajectory.EndTime));
            }
            
            return GetEndPosition();

        }

        /// <summary>
        /// Requires a time covered by some segment; the result is that segment's end, the next
        /// landing for a flight segment.
        /// </summary>
        public float GetNextBounceTime(float time)
        {
            var trajectory = GetSubTrajectory(time);
            return trajectory.EndTime;
        }

        public float GetBounceHeight(float time)
        {
            var trajectory = GetSubTrajectory(time);
            return trajectory.GetMaxHeight();
        }

        public Vector3 GetTangentialVelocity(float time)
        {
            var trajectory = GetSubTrajectory(time);
            return trajectory.GetTangentialVelocity(Mathf.Min(time, trajectory.EndTime));
        }

        /// <summary>
        /// Linear scan returning the first match, so a time shared by the end of one segment and
        /// the start of the next resolves to the earlier segment.
        /// </summary>
        public BaseballSubTrajectory GetSubTrajectory(float time)
        {
            if (_subTrajectories.Count>0)
            {
                for(int index = 0 ; index < _subTrajectories.Count; ++index)
                {
                    if (time >= _subTrajectories[index].StartTime
                        && time <= _subTrajectories[index].EndTime )
                    {
                        return _subTrajectories[index];
                    }
                }
            }
            return null;
        }
		
        public List<CatchZone> GetCatchZones(eCatchZoneType catchZoneType)
        {
            return _catchZonesPerType[(int)catchZoneType];
        }
		
        public float StartTime
        {
            get
            {
                return _startTime;
            }
        }

        public Vector2 StartHorizontalVelocity
        {
            get
            {
                return _startHorizontalVelocity;
            }
        }

        /// <summary>
        /// The end of the first segment, normally the first landing; infinite when there are no
        /// segments.
        /// </summary>
        public float FirstBounceTime
        {
            get
            {
                float firstEndTime = float.PositiveInfinity;

                if ( _subTrajectories.Count>0)
                {
                    firstEndTime = _subTrajectories[0].EndTime;
                }

                return firstEndTime;
            }
        }

        /// <summary>
        /// Skips segments that end by minTime and returns the first crossing of the circle later
        /// than minTime, checking the segment's first root before its second.
        /// </summary>
        public bool Solve(Vector2 center, float radius, float minTime, out float solution)
        {
            Vector2 quadraticEquationResult;

            foreach (BaseballSubTrajectory subTrajectory in _subTrajectories)
            {
                if (subTrajectory.EndTime > minTime)
                {
                    uint solutionsCount = subTrajectory.Solve(center, radius, out quadraticEquationResult.x, out quadraticEquationResult.y);
                    if (solutionsCount > 0 && quadraticEquationResult.x > minTime)
                    {
                        solution = quadraticEquationResult.x;
                        return true;
                    }
                    if (solutionsCount > 1 && quadraticEquationResult.y > minTime)
                    {
                        solution = quadraticEquationResult.y;
                        return true;
                    }
                }
            }
		
            solution = 0.0f;
            return false;
        }
	
        /// <summary>
        /// Subtracts each segment's horizontal span before trying the next: for 30 with a first
        /// segment spanning 20, the second segment is asked for 10.
        /// </summary>
        public bool Solve(float distance, out float solution)
        {
            float currentDistance = distance;
            foreach (var subTrajectory in _subTrajectories)
            {
                if (subTrajectory.Solve(currentDistance, out solution))
                {
                    return true;
                }
                currentDistance -= ( subTrajectory.EndPosition - subTrajectory.StartPosition ).ToVector2XZ().magnitude;
            }
	
            solution = 0;
            return false;
        }

        /// <summary>
        /// True when the first fence event hit the fence no later than the first landing, i.e. the
        /// ball struck the fence on the fly.
        /// </summary>
        public bool FenceHit
        {
            get
            {
                return FirstFenceEvent != null && FirstFenceEvent.Collide && FirstFenceEvent.Time <= FirstBounceTime;
            }
        }
		
        public void DebugDraw(uint resolution = 20)
        {
            for (int i = 0; i < _subTrajectories.Count; ++i)
            {
                _subTrajectories[i].DebugDraw(resolution);
            }

            for (eCatchZoneType catchZoneType = 0; catchZoneType < eCatchZoneType.Count; ++catchZoneType)
            {
                for (int i = 0; i < _catchZonesPerType[(int)catchZoneType].Count; ++i)
                {
                    _catchZonesPerType[(int)catchZoneType][i].DebugDraw(catchZoneType);
                }
            }
        }

        public bool IsBallistic(float time)
        {
            return GetSubTrajectory(time).IsBallistic;
        }

        public bool IsRolling(float time)
        {
            return GetSubTrajectory(time).IsRolling;
        }

        /// <summary>
        /// True when there is no fence event, the first one hit the fence, or the ball landed no
        /// later than it crossed the fence line.
        /// </summary>
        public bool BounceInside
        {
            get
            {
                return FirstFenceEvent == null || FirstFenceEvent.Collide == true || FirstBounceTime <= FirstFenceTime;
            }
        }

        /// <summary>
        /// Only the final resting segment uses PointTrajectory, so this is true from the rest time
        /// on; the time must be covered by some segment.
        /// </summary>
        public bool HasStopped(float time)
        {
            return GetSubTrajectory(time).trajectory is PointTrajectory;
        }
		

        /// <summary>
        /// Replaces the vertical speed with the hop speed and flies a ballistic arc back to the
        /// ground. The fence check runs with rolling = false, so it needs the raycast to count as a
        /// hit. After landing, restitution is applied and control returns to
        /// CreateRollingTrajectory. Does nothing when horizontal speed is at or below
        /// MinRollVelocity.
        /// </summary>
        public void CreateRollingBounceTrajectory(TrajectoryCalculationContext context, float bounceVerticalVelocity)
        {
            if (context.StartVelocity.WithY(0.0f).magnitude > context.ballPhysicContext.MinRollVelocity)
            {
                Vector3 newVelocity = new Vector3(context.StartVelocity.x, bounceVerticalVelocity, context.StartVelocity.z);
                context.StartVelocity = newVelocity;
                ITrajectory currentBouncingTrajectory = new BallisticTrajectory(context.StartPosition, newVelocity, context.Gravity);


                BaseballSubTrajectory subTrajectory = new BaseballSubTrajectory(context.StartTime, currentBouncingTrajectory);
			
                float firstSolution;
                float secondSolution;
                currentBouncingTrajectory.Solve(0, out firstSolution, out secondSolution);
			
                subTrajectory.EndTime = subTrajectory.StartTime + secondSolution;
			
                float newEndTime;
                bool fenceCollide = DetectFenceCollisionAndGetNewEndtime(context, secondSolution, currentBouncingTrajectory, false, out newEndTime);

                // DetectFenceCollisionAndGetNewEndtime gives the landing time, or the fence time
                // on a hit.
                subTrajectory.EndTime = newEndTime;
                _subTrajectories.Add(subTrajectory);
			
                context.StartTime = subTrajectory.EndTime;
                context.StartPosition = subTrajectory.GetPosition(subTrajectory.EndTime);
                // On a fence hit SetContextOnFenceCollision then overwrites this start point and
                // velocity.
                context.StartVelocity = ApplyRestitution(context, Vector3.Reflect(currentBouncingTrajectory.GetTangentialVelocity(secondSolution), Vector3.up));
                if (fenceCollide)
                {
                    SetContextOnFenceCollision(context, subTrajectory);
                }
                CreateRollingTrajectory(context);
            }
        }

        /// <summary>
        /// Marks the event as a hit, restarts at the segment end pushed 0.01 along the normal out
        /// of the fence, and reflects the velocity off the fence.
        /// </summary>
        private void SetContextOnFenceCollision(TrajectoryCalculationContext context, BaseballSubTrajectory subTrajectory)
        {
            context.FenceEvent.Collide = true;
            context.StartTime = subTrajectory.EndTime;
            context.StartPosition = subTrajectory.GetPosition(subTrajectory.EndTime) + context.FenceEvent.Normal * 0.01f;
            context.StartVelocity = ReflectVelocityOnFence(context, subTrajectory);
        }

        /// <summary>
        /// Returns true only for a fence hit, and then endTime becomes the fence time; otherwise
        /// endTime is the start time plus travelTime. The context's fence event is replaced either
        /// way.
        /// </summary>
        private bool DetectFenceCollisionAndGetNewEndtime(TrajectoryCalculationContext context, float travelTime, ITrajectory trajectory, bool rolling, out float endTime)
        {
            endTime = context.StartTime + travelTime;
            // GetPosition returns an absolute position, so it is used directly as the end point.
            Vector2 endPos = trajectory.GetPosition(travelTime).ToVector2XZ();
            CreateFenceEvent(context, endPos, endTime, trajectory,rolling);
            if (context.FenceValid && context.FenceEvent.Collide)
            {
                endTime = context.FenceTime;
                return true;
            }
            return false;
        }

    }
}
