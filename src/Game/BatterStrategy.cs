/*
 * Drives one CPU batter during a pitch. Init stores the batter, creates a debug record, fixes
 * per-batter random offsets and calls Reset, which rolls the swing timing and a batting input for
 * the next pitch. Each frame, Update moves the sweet spot, slides the batter sideways toward the
 * ball once impact is close, and makes a single swing-or-take decision after the ball is pitched.
 * That decision draws against a swing probability that falls with the ball's distance from the
 * strike zone centre. Most tuning values are read from BallGameModel singletons on every use, and
 * several getters also write to the shared AiBatterInfo debug record.
 */
using System;
using UnityEngine;
using GameFramework;
using Game.debug;

namespace Game
{
public class BatterStrategy : IDisposable {
    
    #region --- Enums ---

    public enum VerticalMovementType {
        NoMovement = 0,
        Downward,
        Upward,
        Count
    }

    /// <summary>
    /// A batting-practice setting is cast to this enum by its numeric value, so the values must
    /// stay in step with that enum's order.
    /// </summary>
    public enum eSwingDecision {
        None,
        Swing,
        Bunt,
        LetPass
    }

    #endregion
     
	
    #region --- Construction / Destruction ---
	
	public BatterStrategy(Runner batter)
	{
		Init(batter);
	}
	
	#endregion
	
	
    #region --- Members ---
	
	#region Properties

    /// <summary>
    /// Starts as None on each Reset and is set at most once per pitch by Update.
    /// </summary>
    public eSwingDecision SwingDecision { get; private set; }
    public Vector3 BatterDisplacement { get; private set; }
    public Vector2 BattingInput { get; private set; }

	#endregion
	
    #region Privates

    /// <summary>
    /// Set once in Init: the swing coverage angle in radians divided by the time between the swing
    /// animation's start and end delays.
    /// </summary>
    private float _angularVelocity;
    private Vector2 _sweetSpot;
    /// <summary>
    /// Drawn once per strategy, uniformly between plus and minus the difficulty's positioning
    /// deviation. It is added to the sweet-spot ratio along the bat.
    /// </summary>
    private float _sweetSpotDifficultOffset;
    Vector2 _pitchingRubberCenter;
    Vector2 _homeplateCenter;

    // The following is the time in seconds at which the bat should reach its maximum extension.
    float _swingTime;
    private Runner Batter { get; set; }
    private LineupCard.BatterEntry BatterEntry { get { return Batter.LineupEntry as LineupCard.BatterEntry; } }
    private AIBatterConstants AIBatterConstants { get { return ManagerSingleton<BallGameModel>.Instance.AIBatterConstants; } }
    private HitConstants _hitConstants { get { return ManagerSingleton<HitQualityCalculator>.Instance.HitConstants; } }
    /// <summary>
    /// Keeps this strategy's own debug record, so Dispose can tell whether the shared slot still
    /// holds it.
    /// </summary>
    private AiBatterInfo _aiBatterInfo;

    AiBatterInfo AiBatterInfo {
        get {
            return Singleton<DebugInfo>.Instance.BattingInfo.AiBatterInfo;
        }
        set {
            Singleton<DebugInfo>.Instance.BattingInfo.AiBatterInfo = value;
        }
    }
	#endregion
	
	#endregion
	
	public void Dispose() {
        // The debug info is shared: the next batter's strategy may already hold it.
        if (AiBatterInfo == _aiBatterInfo)
        {
            AiBatterInfo = null;
        }
        Batter = null;
	}
	
	
    #region --- Implementation ---
    #region Public Interface
	
	/// <summary>
	/// The order matters. The debug record must exist before Reset and the probability getters
	/// write to it, and the random offset must be drawn before CalculateSwingParameters uses it.
	/// </summary>
	private void Init(Runner batter)
	{
        Batter = batter;

        // Create a debug info struct.
        AiBatterInfo = _aiBatterInfo = new AiBatterInfo();

        // Pre-calculate the bat's angular velocity in rad/s.
        _angularVelocity = ManagerSingleton<BallGameModel>.Instance.SwingContext.SwingCoverageAngle * Mathf.Deg2Rad / (ManagerSingleton<BallGameModel>.Instance.SwingContext.SwingAnimEndDelay - ManagerSingleton<BallGameModel>.Instance.SwingContext.SwingAnimStartDelay);

        float positioningOffsetStandardDeviation = ManagerSingleton<BallGameModel>.Instance.DifficultyConstants.GetCurrentDifficultyData(ManagerSingleton<BallGameModel>.Instance.AIDifficulty, eTeamControl.CPU).PositioningOffsetStandardDeviation;
        _sweetSpotDifficultOffset = UnityEngine.Random.Range(-positioningOffsetStandardDeviation, positioningOffsetStandardDeviation);
        CalculateSwingParameters();

		Reset();

        // These getters also write the percentages into AiBatterInfo themselves, and the
        // assignment repeats the same values.
        AiBatterInfo.ZSwingPercent = StrikeZoneSwingProbability;
        AiBatterInfo.OSwingPercent = OutsideStrikeZoneSwingProbability;
        AiBatterInfo.AverageVerticalLaunchAngle = AIBatterConstants.VerticalMovementAverageAngle;

        // Cached once here. Update uses the rubber-to-plate distance to normalise how far the ball
        // has travelled.
        _pitchingRubberCenter = ManagerSingleton<BallGameModel>.Instance.GetFielderDefaultPosition(eDefensePosition.ke_Pitcher).position.ToVector2XZ();
        _homeplateCenter = SimMathConstants.HomePlatePosition.ToVector2XZ();
	}

	/// <summary>
	/// UpdateSweetSpot runs first because the time to impact is measured to the sweet spot it sets.
	/// </summary>
	public void Update(float deltaTime)
	{
        Baseball baseball = ManagerSingleton<BallGameModel>.Instance.Baseball;

        UpdateSweetSpot(SwingDecision);

        // Start moving towards the target.
        float timeToImpact = GetTimeToImpact(Batter.GetXZPosition(), _sweetSpot, baseball) - _swingTime;

        // The time to impact is the ball's remaining travel time to the sweet-spot line minus the
        // swing time. When this drops within SwingMovementDelay, the batter starts shifting, and
        // the value goes negative once the swing would have to start.
        if (timeToImpact <= ManagerSingleton<BallGameModel>.Instance.SwingContext.SwingMovementDelay)
        {
            BatterDisplacement = GetBatterLateralDisplacement(baseball, deltaTime).ToVector3XZ();
        }

        #region Swing evaluation

        // The decision is made only once per pitch, because any value other than None blocks this
        // block until Reset.
        if( ManagerSingleton<BallGameModel>.Instance.WasBallPitched && SwingDecision == eSwingDecision.None )
        {
            // A forced hit velocity in batting practice takes the practice swing state at once,
            // without waiting for timing.
            if (ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPractice && ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticeForceHitVelocity)
                SwingDecision = (eSwingDecision)ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticeAISwingState;
            else
            {
                float trueDistance = (_pitchingRubberCenter).DistanceTo(_homeplateCenter);
                float distance = (_pitchingRubberCenter).DistanceTo(baseball.GetXZPosition());
                // This is 0 at the rubber and 1 at the plate. For example, with a 18.4 m true
                // distance and the ball 13.8 m from the rubber it is 0.75, which must reach
                // SwingWaitMinDistance before a decision is made.
                float normalizedDist = distance / trueDistance;
                if (timeToImpact <= 0.0f && normalizedDist >= _hitConstants.SwingConstants.SwingWaitMinDistance)
                {
                    // A non-default practice swing state overrides the random decision, but only
                    // once the timing gate above has passed.
                    if (ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPractice && ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticeAISwingState != default(eBattingPracticeAISwingDecision))
                        SwingDecision = (eSwingDecision)ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticeAISwingState;
                    else
                        SwingDecision = GetSwingDecision(baseball);
                }
            }
        }

        #endregion
	}
    
    void CalculateSwingParameters()
    {
        Vector2 batCenter = Batter.transform.position.ToVector2XZ();
        Vector2 batDirection = Batter.BattingRighHanded ? Batter.transform.right.ToVector2XZ().normalized : -Batter.transform.right.ToVector2XZ().normalized;

        // Places the sweet spot toward the batter's right when batting right-handed and toward the
        // left otherwise. With bat length 0.8, ratio 0.7, offset 0.05 and handle 0.1, it sits 0.8
        // × 0.75 + 0.1 = 0.7 m from the batter.
        _sweetSpot = batCenter + batDirection * ((ManagerSingleton<BallGameModel>.Instance.BatConstants.BatLength * (_hitConstants.SwingConstants.DistanceQualityMiddlePositionRatio + _sweetSpotDifficultOffset)) + ManagerSingleton<BallGameModel>.Instance.BatConstants.BatHandleLength);
    }

    void UpdateSweetSpot(eSwingDecision swingDecision)
    {
        Vector2 impactVectorCenter = Batter.BaseballBatHitSpot.transform.position.ToVector2XZ();

        // During a real swing, the sweet spot follows the animated bat segment, so the handle
        // length is not added again. Otherwise it returns to the resting position used by
        // CalculateSwingParameters.
        if (swingDecision == eSwingDecision.Swing && Batter.SwingInfo != null && Batter.SwingInfo.IsSwinging)
        {
            Vector2 batVector = Batter.SwingInfo.CurrentBatSegEnd - Batter.SwingInfo.CurrentBatSegBegin;
            _sweetSpot = Batter.SwingInfo.CurrentBatSegBegin + batVector.normalized * (batVector.magnitude * (_hitConstants.SwingConstants.DistanceQualityMiddlePositionRatio + _sweetSpotDifficultOffset));
        }
        else
        {
            Vector2 batCenter = Batter.transform.position.ToVector2XZ();
            Vector2 batDirection = Batter.BattingRighHanded ? Batter.transform.right.ToVector2XZ().normalized : -Batter.transform.right.ToVector2XZ().normalized;

            _sweetSpot = batCenter + batDirection * ((ManagerSingleton<BallGameModel>.Instance.BatConstants.BatLength * (_hitConstants.SwingConstants.DistanceQualityMiddlePositionRatio + _sweetSpotDifficultOffset)) + ManagerSingleton<BallGameModel>.Instance.BatConstants.BatHandleLength);
        }
    }

	
	/// <summary>
	/// Called from Init and between pitches, so each pitch gets fresh timing, a fresh batting input
	/// and a cleared decision.
	/// </summary>
	public void Reset()
	{
		// Generate an offset from the strike zone position.
		float u0 = ManagerSingleton<SimulationManager>.Instance.RandomGenerator.NextGlobalFloat();
		float u1 = ManagerSingleton<SimulationManager>.Instance.RandomGenerator.NextGlobalFloat();
		
        // Bind the lateral offset to twice the standard deviation so we can evaluate pitches limit...
        float lateralOffset = MathUtils.BoxMuller(u0, u1, 0.0f, PositionStandardDeviation);        
        float offsetBoundaries = 2.0f * PositionStandardDeviation;
        // The Box-Muller sample is limited to two standard deviations. For example, with a
        // deviation of 0.05 m any draw beyond ±0.1 m is cut to ±0.1 m.
        lateralOffset = Mathf.Clamp(lateralOffset, -offsetBoundaries, offsetBoundaries);

        // With AI modifications disabled, the timing is the fixed half-swing time instead of a
        // dice roll scaled by the contact stat.
        if (ManagerSingleton<BallGameModel>.Instance.SwingContext.DisableAiModifications)
        {
            _swingTime = GetSwingTime(BatConstants.SwingType.Swing);
        }
        else
        {
            // Unity's integer Random.Range excludes the upper bound, so MaximumDiceRoll itself is
            // never rolled.
            int diceRoll = UnityEngine.Random.Range(ManagerSingleton<BallGameModel>.Instance.SwingContext.MinimumDiceRoll, ManagerSingleton<BallGameModel>.Instance.SwingContext.MaximumDiceRoll);
            _swingTime = ManagerSingleton<BallGameModel>.Instance.SwingContext.GetTimingFromBandSize(diceRoll, Batter.PlayerData.BattingStats.GetStat(eStats.Contact, true));
        }

		BatterDisplacement = Vector3.zero;
		SwingDecision = eSwingDecision.None;

        float randomBattingInput = ManagerSingleton<SimulationManager>.Instance.RandomGenerator.NextGlobalFloat();
        // Draws at or below 0.6 give -1, draws above 0.6 up to 0.7 give 0, and higher draws give
        // 1. The result becomes the x component of BattingInput.
        randomBattingInput = randomBattingInput <= 0.6f ? -1 : randomBattingInput <= 0.7f ? 0.0f : 1;
        
		BattingInput = new Vector2(randomBattingInput, 0.0f);

        // The clamped offset is recorded only in the debug record.
        AiBatterInfo.PositionOffset = lateralOffset;
	}
	
	#endregion
	
	#region Private Functions
	
	eSwingDecision GetSwingDecision(Baseball baseball)
	{
        Vector2 firstPosition = baseball.GetPosition().ToVector2XZ();
        Vector3 spinInfluenceOffset = baseball.LateralSpeed * baseball.PitchRight;
        // The ball's velocity, including the lateral spin push along PitchRight, is scaled by 100
        // to project a second point along its path.
        Vector2 secondPosition = (baseball.PitchVelocity + spinInfluenceOffset).ToVector2XZ() * 100.0f + baseball.transform.position.ToVector2XZ();

		Vector2 position;
        float timeBallCalculated, timeHitZoneCalculated;
        eSwingDecision pendingSwingDecision = eSwingDecision.LetPass;
        // When the ball's path never crosses the hit zone, the decision stays LetPass and no swing
        // is drawn.
        if (VectorTools.LinesIntersect(firstPosition, secondPosition - firstPosition, HitZoneStart, HitZoneEnd - HitZoneStart, out position, out timeBallCalculated, out timeHitZoneCalculated))
		{
            // Only the sideways part of the crossing point's offset counts, measured along the
            // strike zone's right axis.
            Vector2 displacement = (position - StrikeZonePosition).Project(StrikeZoneRight);
			float distance = displacement.magnitude;
            float singSwingProba = GetSwingProbability(distance);
            float randomFloat = ManagerSingleton<SimulationManager>.Instance.RandomGenerator.NextGlobalFloat();
            // The batter swings when a single random draw is at or below the probability. For
            // example, a probability of 0.3 swings on draws up to 0.3.
            if (randomFloat <= singSwingProba)
			    pendingSwingDecision = eSwingDecision.Swing;
            AiBatterInfo.SwingPercent = singSwingProba;
		}
        return pendingSwingDecision;
	}

    /// <summary>
    /// This is a piecewise linear falloff over distance bands. The probability is zSwing ×
    /// ZProbabilityFactor at distance 0, zSwing at ZSwingDistance, oSwing at OSwingDistance and 0
    /// at OutOfRangeSwingDistance and beyond.
    /// </summary>
    float GetSwingProbability(float distance) {
        float oSwingProba = OutsideStrikeZoneSwingProbability;
        float zSwingProba = StrikeZoneSwingProbability;
        float swingProba = 0f;
        if (distance <= ZSwingDistance)
        {
            AiBatterInfo.StrikeZone = "ZSwing";
            float zFactor = ManagerSingleton<BallGameModel>.Instance.AIBatterConstants.ZProbabilityFactor;
            float diffSwingProba = zSwingProba * zFactor;
            // For example, with zSwing 0.6, factor 1.5 and the ball at half of ZSwingDistance,
            // this gives 0.5 × (0.9 − 0.6) + 0.6 = 0.75.
            swingProba = (1f - distance / ZSwingDistance) * (diffSwingProba - zSwingProba) + zSwingProba;
        }
        else if (distance <= OSwingDistance)
        {
            AiBatterInfo.StrikeZone = "OSwing";
            float relativeDistance = distance - ZSwingDistance;
            // Midway between the two bands, with zSwing 0.6 and oSwing 0.2, this gives 0.5 × 0.4 +
            // 0.2 = 0.4.
            swingProba = (1f - relativeDistance / (OSwingDistance - ZSwingDistance)) * (zSwingProba - oSwingProba) + oSwingProba;                
        }
        else if (distance < OutOfRangeSwingDistance)
        {
            AiBatterInfo.StrikeZone = "Out Of Range";
            float relativeDistance = distance - OSwingDistance;
            // This falls linearly from oSwing to zero at OutOfRangeSwingDistance.
            swingProba = (1f - relativeDistance / (OutOfRangeSwingDistance - OSwingDistance)) * oSwingProba;
        }
        else {
            swingProba = 0f;
        }

        return swingProba;
    }

    Vector2 GetBatterLateralDisplacement(Baseball baseball, float deltaTime)
    {
        // The batter moves only while the ball is still in front of him, that is, while the dot
        // product with his forward vector is positive. Otherwise he stays still.
        if (Vector2.Dot(Batter.transform.forward.ToVector2XZ(), baseball.transform.position.ToVector2XZ() - Batter.transform.position.ToVector2XZ()) > 0f)
        {
            Vector2 ballPosition = baseball.GetXZPosition();
            Vector2 requiredDisplacement = ballPosition - _sweetSpot;

            Vector2 batDirection = Batter.BattingRighHanded ? Batter.transform.right.ToVector2XZ().normalized : -Batter.transform.right.ToVector2XZ().normalized;
            float angle = Vector2.Angle(batDirection, requiredDisplacement);
            // The cosine times the length is the projection onto the bat direction, so only
            // movement along the bat's line is kept.
            float offset = Mathf.Cos(angle * Mathf.Deg2Rad) * requiredDisplacement.magnitude;
            Vector2 finalDisplacement = offset * batDirection;

            // The step is limited to the batter's lateral speed for this frame. For example, at 2
            // m/s and 0.02 s no step can exceed 0.04 m.
            if (Mathf.Abs(finalDisplacement.magnitude) > Batter.BatterLateralMovementSpeed * deltaTime)
            {
                finalDisplacement = Batter.BatterLateralMovementSpeed * deltaTime * finalDisplacement.normalized;
            }

            return finalDisplacement;
        }
        else
        {
            return new Vector2(0.0f, 0.0f);
        }
    }

	/// <summary>
	/// Given all the info about the pitch and the batter, calculates the 
    /// time required for the baseball to reach the batter.
	/// </summary>
	static float GetTimeToImpact (Vector2 batterPosition, Vector2 impactVector, Baseball baseball)
	{
        float timeBallCalculated, timeHitZoneCalculated;
        Vector2 position;
        // This intersects the ball's xz path with the line through the batter's position along
        // impactVector, and the crossing point comes back in position.
        VectorTools.LinesIntersect(baseball.GetXZPosition(), baseball.PitchVelocity.ToVector2XZ(), batterPosition, impactVector, out position, out timeBallCalculated, out timeHitZoneCalculated);

		float displacement = (position - baseball.GetXZPosition()).magnitude;

        // The remaining distance is divided by the pitch speed. For example, 15 m at 40 m/s gives
        // 0.375 s.
        float timeToImpact = displacement / baseball.PitchData.Speed;
        return timeToImpact;
	}
	
    float GetSwingTime(BatConstants.SwingType swingType)
    {
        float swingTime = 0;

        // If it's a bunt, there's a specific delay before the swing.
        if (swingType == BatConstants.SwingType.Bunt)
        {
            return ManagerSingleton<BallGameModel>.Instance.AIBatterConstants.BuntAnimationTimeDelay;
        }

        // Because _angularVelocity is the coverage angle over the animation span, this equals half
        // that span. For example, 180 degrees over 0.3 s gives about 10.47 rad/s and a swing time
        // of 0.15 s.
        swingTime = ManagerSingleton<BallGameModel>.Instance.SwingContext.SwingCoverageAngle / 2f * Mathf.Deg2Rad / _angularVelocity;
        return swingTime;
    }

    /// <summary>
    /// This is the half-width of the hit zone, pointing along the strike zone's right axis.
    /// </summary>
    Vector2 RelativeHitZoneStart { 
        get {
            return StrikeZoneRight * OutOfRangeSwingDistance;  
        }
    }

    /// <summary>
    /// The constants are stored in inches and converted to metres so they can be compared with
    /// world distances.
    /// </summary>
    float ZSwingDistance { get { return ManagerSingleton<BallGameModel>.Instance.AIBatterConstants.ZSwingDistance * ConversionUtils.kInchToMeter; } }
    float OSwingDistance { get { return ManagerSingleton<BallGameModel>.Instance.AIBatterConstants.OSwingDistance * ConversionUtils.kInchToMeter; } }

    
    /// <summary>
    /// This is the batter's in-zone swing stat scaled by the global difficulty factor.
    /// </summary>
    float StrikeZoneSwingProbability { 
        get {
            LineupCard.BatterEntry batterEntry = Batter.LineupEntry as LineupCard.BatterEntry;
            float prob = batterEntry.PlayerData.BattingStats.StrikeZoneSwingProbability;
            prob *= ManagerSingleton<BallGameModel>.Instance.GetAiDifficultyValue(eDifficultyConstantType.eGlobalAiZSwingFactor);
            AiBatterInfo.ZSwingPercent = prob;
            return prob;
        }
    }

    
    /// <summary>
    /// This is the batter's out-of-zone swing stat scaled by its own global difficulty factor.
    /// </summary>
    float OutsideStrikeZoneSwingProbability { 
        get {
            LineupCard.BatterEntry batterEntry = Batter.LineupEntry as LineupCard.BatterEntry;
            float prob = batterEntry.PlayerData.BattingStats.OutsideStrikeZoneSwingProbability;
            prob *= ManagerSingleton<BallGameModel>.Instance.GetAiDifficultyValue(eDifficultyConstantType.eGlobalAiOSwingFactor);
            AiBatterInfo.OSwingPercent = prob;
            return prob;
        }
    }

    /// <summary> 
    /// Maximum distance from the strike zone above which the batter will not swing.
    /// </summary>
    float OutOfRangeSwingDistance { get { return ManagerSingleton<BallGameModel>.Instance.AIBatterConstants.OutOfRangeSwingDistance * ConversionUtils.kInchToMeter; } }

    /// <summary>
    /// The xz position of the strike zone collider.
    /// </summary>
    Vector2 StrikeZonePosition { get { return ManagerSingleton<BallGameModel>.Instance.StrikeZoneCollider.transform.position.ToVector2XZ(); } }

    /// <summary>
    /// The right vector of the strike zone collider.
    /// </summary>
    Vector2 StrikeZoneRight { get { return ManagerSingleton<BallGameModel>.Instance.StrikeZoneCollider.transform.right.ToVector2XZ(); } }

    /// <summary>
    /// The start and end positions of the hit zone.
    /// </summary>
    Vector2 HitZoneStart { get { return RelativeHitZoneStart + StrikeZonePosition; } }
    /// <summary>
    /// Together with HitZoneStart, this forms a segment centred on the strike zone that is 2 ×
    /// OutOfRangeSwingDistance long, so any crossing point on it lies within swing range.
    /// </summary>
    Vector2 HitZoneEnd { get { return RelativeHitZoneStart * -1 + StrikeZonePosition; } }

    /// <summary>
    /// Returns the standard deviation of the offset applied to the batter's strike zone offset.
    /// </summary>
    float PositionStandardDeviation { get { return (1f / Batter.PlayerData.BattingStats.GetStat(eStats.Contact, true)) * AIBatterConstants.ContactSkillStandardDeviation * ManagerSingleton<BallGameModel>.Instance.GetAiDifficultyValue(eDifficultyConstantType.ePositioningOffsetStandardDeviation) * ConversionUtils.kInchToMeter; } }

    /// <summary>
    /// Returns the standard deviation of the offset applied to the batter's timing.
    /// </summary>
    float TimingStandardDeviation { get { return (1f / Batter.PlayerData.BattingStats.GetStat(eStats.Contact, true)) * AIBatterConstants.TimingStandardDeviation * ManagerSingleton<BallGameModel>.Instance.GetAiDifficultyValue(eDifficultyConstantType.eSwingTimingOffsetStandardDeviation); } }
    #endregion
    #endregion
}

}
