/*
 * Chooses and launches each CPU pitch. The constructor subscribes to the pitcher controller's
 * OnReadyToPitch event, and Dispose must run to remove that handler. PrePitch rolls the zone, the
 * pitch type, the side and the difficulty, stores the result in AiPitchData, and sends the
 * controller a target to walk to along with wait times. When the controller later reports that it
 * is ready, OnReadyToPitch asks it to pitch, provided it is still in the ReadyToPitch state. Reset
 * only clears AiPitchData.
 */
using System;
using UnityEngine;
using GameFramework;
namespace Game {

[Serializable]

public class PitcherStrategy {
    
    #region --- Enums ---

    public enum eSide {
        Left = 0,
        Right
    }
	
	#endregion
	
    #region --- Construction / Destruction ---
	
	public PitcherStrategy(AiPitcherController pitcherController)
	{
		PitcherController = pitcherController;
        _pitcher = PitcherController.Pitcher;
        // Subscribing here pairs with the unsubscribe in Dispose, and the pitcher is cached before
        // Reset runs.
        PitcherController.OnReadyToPitch += OnReadyToPitch;
        
        Reset();
	}
	
	#endregion
	
	#region --- Properties ---
	
	public AIPitcherConstants AiPitcherConstants { get { return ManagerSingleton<BallGameModel>.Instance.AiPitcherConstants; } }
    AiPitcherController PitcherController { get; set; }
    /// <summary>
    /// This is null after Reset until PrePitch builds the next pitch.
    /// </summary>
    public AiPitchData AiPitchData { get; private set; }
	
	#endregion
	
	public void Dispose() {
        PitcherController.OnReadyToPitch -= OnReadyToPitch;
	}
	
	void OnReadyToPitch()
    {
        // ShouldPickoff returns false, so control always reaches the pitch branch.
        if (ShouldPickoff())
        {
            Pickoff();
        }
        else if (PitcherController.CurrentPitchingState == AiPitcherController.PitchingStates.ReadyToPitch)
        {
            PitcherController.Pitch();
        }
    }

    public void Reset()
    {
        // Reset the pitch target.
        AiPitchData = null;
    }

    /// <summary>
    /// This always returns true.
    /// </summary>
    public bool PrePitch()
	{
        PlayerData pitcherPlayerData = _pitcher.PlayerData;
        PitchingStats stats = pitcherPlayerData.PitchingStats;

        // This will be needed to randomize a normal xor a difficult pitch.
        float difficulty = ManagerSingleton<SimulationManager>.Instance.RandomGenerator.NextGlobalFloat();
        // The pitch aims at the zone either when AlwaysAimAtStrikeZone is set or when a random
        // draw falls at or below the difficulty zone factor.
        bool throwPitchInStrikeZone = AiPitcherConstants.AlwaysAimAtStrikeZone || difficulty <= ManagerSingleton<BallGameModel>.Instance.GetAiDifficultyValue(eDifficultyConstantType.eGlobalAiZoneFactor);

        // For example, a stat of 60 with a divider of 100 gives 0.4.
        float StrikeProbability = 1f - (stats.StrikeProbability / ManagerSingleton<BallGameModel>.Instance.GetAiDifficultyValue(eDifficultyConstantType.ePitcherStatsDividerToGetPourcentage));

        eAiPitchType pitchType;
        if (ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPractice && (ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticeForcePitchLateralSpeed || ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticeForcePitchType))            
            pitchType = ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticePitchType;
        else
        {
            // Generate a pitch type.
            pitchType = ChoosePitchType(stats);
            // The chosen type is written back into the game setup, so that setting always holds
            // the last randomly chosen pitch type.
            ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticePitchType = pitchType;
        }

        float pitchSideChances = ManagerSingleton<SimulationManager>.Instance.RandomGenerator.NextGlobalFloat();
        // The pitch goes to the opposite side when the draw falls at or below the difficulty's
        // opposite-side percentage, and to the favourite side otherwise.
        ePitchSide pitchSide = pitchSideChances <= ManagerSingleton<BallGameModel>.Instance.GetAiDifficultyValue(eDifficultyConstantType.ePitchToOppositeSidePourcentage) ? ePitchSide.Opposite : ePitchSide.Favorite;


        // The closer the probability of a strike is from 0.5, the harder the pitch is to hit
        eZoneDifficulty ZoneDifficulty;

        if (AiPitcherConstants.UseNormalDistributedHardinessPitchZone)
        {
            float u0 = ManagerSingleton<SimulationManager>.Instance.RandomGenerator.NextGlobalFloat();
            float u1 = ManagerSingleton<SimulationManager>.Instance.RandomGenerator.NextGlobalFloat();
            // This is a normal sample with mean 0.5 whose spread is the strike probability
            // computed above.
            float normalValue = MathUtils.BoxMuller(u0, u1, 0.5f, StrikeProbability);

            float hardPercent = ManagerSingleton<BallGameModel>.Instance.GetAiDifficultyValue(eDifficultyConstantType.ePitchGlobalHardPourcentage);
            // A pitch is hard only in the tails. For example, with hardPercent 0.2, values of 0.1
            // or 0.85 are hard and 0.5 is easy.
            ZoneDifficulty = (normalValue <= hardPercent || normalValue >= 1 - hardPercent) ? eZoneDifficulty.Hard : eZoneDifficulty.Easy;
        }
        else
        {
            float zoneDifficulty = ManagerSingleton<SimulationManager>.Instance.RandomGenerator.NextGlobalFloat();
            // A single uniform draw at or below the strike probability marks the pitch hard.
            ZoneDifficulty = zoneDifficulty <= StrikeProbability ? eZoneDifficulty.Hard : eZoneDifficulty.Easy;
        }

        // This runs after all the rolls, so it overrides both the pitch type and the difficulty.
        if (ManagerSingleton<BallGameModel>.Instance.AlwaysPitchStraight)
        {
            ZoneDifficulty = eZoneDifficulty.Easy;
            pitchType = eAiPitchType.FourSeamFastBall;
        }

        // Generate a pitch out of the generated type.
        PitchSpeedType pitchSpeedType = pitchType.GetSpeedType();
        
        // Generate a pitch out of the generated type.
        AiPitchData = new AiPitchData(ManagerSingleton<PitchCalculator>.Instance.GetRandomPitch(pitchSpeedType, _pitcher), pitchType, throwPitchInStrikeZone, pitcherPlayerData.ThrowSide, ZoneDifficulty, pitchSide);

        // Compute the target offset to send the order to the pitcher.
        Vector3 strikeZoneRight = ManagerSingleton<BallGameModel>.Instance.StrikeZoneCollider.transform.right;
        // The target is the pitcher's default position shifted along the strike zone's right axis
        // by the pitch data's target offset.
        Vector3 targetPosition = AiPitchData.PitcherTargetOffset * strikeZoneRight + ManagerSingleton<BallGameModel>.Instance.GetFielderDefaultPosition(eDefensePosition.ke_Pitcher).position;

        // Tell the pitcher that he should move and pitch
        PitcherController.StartMovement(targetPosition, AiPitcherConstants.WaitTimeBeforeMove, AiPitcherConstants.WaitTimeBeforePitch);

        // Tell the caller that we generated a new pitch info
        return true;
	}

    public void Pickoff()
    {
    }

    public bool ShouldPickoff()
    {
        return false;
    }

    eAiPitchType ChoosePitchType(PitchingStats pitchingStats)
    {
        int totalProba = 0;
        // Unity's integer Random.Range excludes the upper bound, so adding 1 lets the roll reach
        // PitchTypeProbabilityUpper itself.
        int diceRoll = UnityEngine.Random.Range(0, pitchingStats.PitchTypeProbabilityUpper + 1);
        for (eAiPitchType type = eAiPitchType.FourSeamFastBall; type < eAiPitchType.Count; ++type)
        {
            totalProba += pitchingStats.GetPitchTypeProbability(type);
            // The method returns the first type whose running total reaches the roll. For example,
            // with weights 50 and 30 a roll of 60 picks the second type. Reaching Splitter returns
            // it regardless of the roll.
            if (diceRoll <= totalProba || type == eAiPitchType.Splitter)
                return type;
        }

        return eAiPitchType.Splitter;
    }
	
    Fielder _pitcher;
    bool _pitchReady;
}

}
