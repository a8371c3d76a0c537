/*
 * Holds tuning values as a Unity asset. Each setting is a serialized private field with a
 * read-only property, so values are set in the asset and code only reads them. The initializers
 * are the defaults a newly created asset starts with; once the asset is saved, its own values take
 * over. StaminaSubThreshold is a serialized pair nested here for the stamina rule list, and the
 * three lists are handed out as the live instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Designer settings of the simulated (AI against AI) games and of the AI's pitcher changes:
    /// how batter and pitcher attributes weigh in the hit check, the boosts of strong and fast
    /// batters, pitch counts, stamina and runs-allowed thresholds for pitcher changes, and debug
    /// switches that log the simulation or replace players' attributes by fixed values.
    /// </summary>
    public class SimDataContext : ScriptableObject
    {
        /// <summary>
        /// Once a pitcher's stamina is at or below StaminaPercentOfMax of his maximum, he is taken
        /// out with a chance of SubPercentChance percent. Kept from the lowest percentage up.
        /// </summary>
        [Serializable]
        public class StaminaSubThreshold
        {
            /// <summary>
            /// A percentage of maximum stamina on a 0 to 100 scale, like the defaults 20, 35 and
            /// 50, not a 0 to 1 fraction.
            /// </summary>
            [SerializeField] private float _staminaPercentOfMax;
            [SerializeField] private float _subPercentChance;

            /// <summary>
            /// Builds the default entries of _staminaSubThresholds; with no setters, any later
            /// values come from the asset.
            /// </summary>
            public StaminaSubThreshold(float staminaPercentOfMax, float subPercentChance)
            {
                _staminaPercentOfMax = staminaPercentOfMax;
                _subPercentChance = subPercentChance;
            }

            public float StaminaPercentOfMax { get { return _staminaPercentOfMax; } }
            public float SubPercentChance { get { return _subPercentChance; } }
        }

        /// <summary>
        /// Debug switches, all off by default. DisplaySimHitResultInfo gates the line that
        /// SimEngineHitTable.GetHitResult appends to SimEngine.SimLog, and that line is written
        /// only when the log is not null.
        /// </summary>
        [SerializeField] private bool _showDebugSimInfo = false;
        [SerializeField] private bool _displayGameState = false;
        [SerializeField] private bool _displaySimHitResultInfo = false;
        [SerializeField] private bool _displaySimPitcherSubInfo = false;
        [SerializeField] private bool _displaySimGameResults = false;
        /// <summary>
        /// When UseDebugStats is set, the five values below replace the players' attributes; the
        /// pitcher's stamina is a float defaulting to 100, while the other four are integers
        /// defaulting to 50.
        /// </summary>
        [SerializeField] private bool _useDebugStats = false;
        [SerializeField] private int _batterHitCheckStat = 50;
        [SerializeField] private int _pitcherHitCheckStat = 50;
        [SerializeField] private int _batterPowerStat = 50;
        [SerializeField] private int _batterSpeedStat = 50;
        [SerializeField] private float _pitcherStaminaStat = 100f;

        /// <summary>
        /// Weights of batter and pitcher attributes in the hit check; the four batter defaults sum
        /// to 1.0 (0.25 + 0.25 + 0.2 + 0.3).
        /// </summary>
        [SerializeField] private float _batterPullAggregatePercent = 0.25f;
        [SerializeField] private float _batterCenterAggregatePercent = 0.25f;
        [SerializeField] private float _batterOppositeAggregatePercent = 0.2f;
        [SerializeField] private float _batterContactAggregatePercent = 0.3f;
        [SerializeField] private float _pitcherSpeedDiffAggregatePercent = 0.25f;
        [SerializeField] private float _pitcherCurveAggregatePercent = 0.25f;
        [SerializeField] private float _pitcherSinkAggregatePercent = 0.25f;
        [SerializeField] private float _pitcherFastAggregatePercent = 0.2f;
        [SerializeField] private int _maxHitsPerInning = 5;
        [SerializeField] private int _atBatsBeforeWeightChange = 6;
        [SerializeField] private int _pitcherWeightChange = 50;
        /// <summary>
        /// A whole-number percent, so the default 1 is one chance in a hundred, and no step finer
        /// than one percent can be set.
        /// </summary>
        [SerializeField] private int _errorChancePercent = 1;

        /// <summary>
        /// Three tiers per attribute, paired by number: threshold N goes with boost N. The power
        /// defaults fall from tier 1 to tier 3 (80, 70, 60, with double and home-run boosts of 60,
        /// 40, 20), so tier 1 joins the highest bar to the largest boost.
        /// </summary>
        [SerializeField] private int _batterPowerThreshold1 = 80;
        [SerializeField] private int _batterPowerThreshold2 = 70;
        [SerializeField] private int _batterPowerThreshold3 = 60;
        [SerializeField] private int _batterPowerDoubleBoost1 = 60;
        [SerializeField] private int _batterPowerDoubleBoost2 = 40;
        [SerializeField] private int _batterPowerDoubleBoost3 = 20;
        [SerializeField] private int _batterPowerHRBoost1 = 60;
        [SerializeField] private int _batterPowerHRBoost2 = 40;
        [SerializeField] private int _batterPowerHRBoost3 = 20;
        /// <summary>
        /// Speed tiers pair the same way: 80, 70, 60, with double boosts of 30, 20, 10 and triple
        /// boosts of 40, 20, 10.
        /// </summary>
        [SerializeField] private int _batterSpeedThreshold1 = 80;
        [SerializeField] private int _batterSpeedThreshold2 = 70;
        [SerializeField] private int _batterSpeedThreshold3 = 60;
        [SerializeField] private int _batterSpeedDoubleBoost1 = 30;
        [SerializeField] private int _batterSpeedDoubleBoost2 = 20;
        [SerializeField] private int _batterSpeedDoubleBoost3 = 10;
        [SerializeField] private int _batterSpeedTripleBoost1 = 40;
        [SerializeField] private int _batterSpeedTripleBoost2 = 20;
        [SerializeField] private int _batterSpeedTripleBoost3 = 10;

        [SerializeField] private int _minAvgPitchCount = 3;
        [SerializeField] private int _maxAvgPitchCount = 6;
        [SerializeField] private float _avgPitchesPerInning = 15f;
        [SerializeField] private int _pitcherSubInningsRemainingCheck = 6;
        /// <summary>
        /// A multiplier, so the default 1 leaves whatever it scales unchanged.
        /// </summary>
        [SerializeField] private float _pitcherSubLosingRunsMultiplier = 1f;
        /// <summary>
        /// Kept from the lowest percentage up: 20, 35, 50. With these defaults, a pitcher at 30
        /// percent of his maximum is at or below the 35 and 50 entries but not the 20 one; at 15
        /// percent he meets all three, including the certain removal at 100.
        /// </summary>
        [SerializeField] private List<StaminaSubThreshold> _staminaSubThresholds = new List<StaminaSubThreshold>
        {
            new StaminaSubThreshold(20f, 100f),
            new StaminaSubThreshold(35f, 60f),
            new StaminaSubThreshold(50f, 25f),
        };
        /// <summary>
        /// Listed from highest to lowest, the reverse of the order of _staminaSubThresholds.
        /// </summary>
        [SerializeField] private List<float> _staminaFilterThresholds = new List<float> { 75f, 50f, 25f };
        /// <summary>
        /// Each entry pairs a runs-allowed count with two multipliers. The defaults rise together:
        /// 0 runs at 1 and 1, 3 runs at 1.5 and 1.2, and 5 runs at 2 and 1.5, so the probability
        /// multiplier grows faster than the stamina one.
        /// </summary>
        [SerializeField] private List<RunsAllowedThreshold> _runsAllowedThresholds = new List<RunsAllowedThreshold>
        {
            new RunsAllowedThreshold { RunsAllowed = 0, ProbabilityMultiplier = 1f, StaminaMultiplier = 1f },
            new RunsAllowedThreshold { RunsAllowed = 3, ProbabilityMultiplier = 1.5f, StaminaMultiplier = 1.2f },
            new RunsAllowedThreshold { RunsAllowed = 5, ProbabilityMultiplier = 2f, StaminaMultiplier = 1.5f },
        };

        /// <summary>
        /// Getters only: nothing in this class writes these fields after loading, so the asset's
        /// values hold unless the asset itself is edited.
        /// </summary>
        public bool ShowDebugSimInfo { get { return _showDebugSimInfo; } }
        public bool DisplayGameState { get { return _displayGameState; } }
        public bool DisplaySimHitResultInfo { get { return _displaySimHitResultInfo; } }
        public bool DisplaySimPitcherSubInfo { get { return _displaySimPitcherSubInfo; } }
        public bool DisplaySimGameResults { get { return _displaySimGameResults; } }
        public bool UseDebugStats { get { return _useDebugStats; } }
        public int BatterHitCheckStat { get { return _batterHitCheckStat; } }
        public int PitcherHitCheckStat { get { return _pitcherHitCheckStat; } }
        public int BatterPowerStat { get { return _batterPowerStat; } }
        public int BatterSpeedStat { get { return _batterSpeedStat; } }
        public float PitcherStaminaStat { get { return _pitcherStaminaStat; } }

        public float BatterPullAggregatePercent { get { return _batterPullAggregatePercent; } }
        public float BatterCenterAggregatePercent { get { return _batterCenterAggregatePercent; } }
        public float BatterOppositeAggregatePercent { get { return _batterOppositeAggregatePercent; } }
        public float BatterContactAggregatePercent { get { return _batterContactAggregatePercent; } }
        public float PitcherSpeedDiffAggregatePercent { get { return _pitcherSpeedDiffAggregatePercent; } }
        public float PitcherCurveAggregatePercent { get { return _pitcherCurveAggregatePercent; } }
        public float PitcherSinkAggregatePercent { get { return _pitcherSinkAggregatePercent; } }
        public float PitcherFastAggregatePercent { get { return _pitcherFastAggregatePercent; } }
        public int MaxHitsPerInning { get { return _maxHitsPerInning; } }
        public int AtBatsBeforeWeightChange { get { return _atBatsBeforeWeightChange; } }
        public int PitcherWeightChange { get { return _pitcherWeightChange; } }
        public int ErrorChancePercent { get { return _errorChancePercent; } }

        public int BatterPowerThreshold1 { get { return _batterPowerThreshold1; } }
        public int BatterPowerThreshold2 { get { return _batterPowerThreshold2; } }
        public int BatterPowerThreshold3 { get { return _batterPowerThreshold3; } }
        public int BatterPowerDoubleBoost1 { get { return _batterPowerDoubleBoost1; } }
        public int BatterPowerDoubleBoost2 { get { return _batterPowerDoubleBoost2; } }
        public int BatterPowerDoubleBoost3 { get { return _batterPowerDoubleBoost3; } }
        public int BatterPowerHRBoost1 { get { return _batterPowerHRBoost1; } }
        public int BatterPowerHRBoost2 { get { return _batterPowerHRBoost2; } }
        public int BatterPowerHRBoost3 { get { return _batterPowerHRBoost3; } }
        public int BatterSpeedThreshold1 { get { return _batterSpeedThreshold1; } }
        public int BatterSpeedThreshold2 { get { return _batterSpeedThreshold2; } }
        public int BatterSpeedThreshold3 { get { return _batterSpeedThreshold3; } }
        public int BatterSpeedDoubleBoost1 { get { return _batterSpeedDoubleBoost1; } }
        public int BatterSpeedDoubleBoost2 { get { return _batterSpeedDoubleBoost2; } }
        public int BatterSpeedDoubleBoost3 { get { return _batterSpeedDoubleBoost3; } }
        public int BatterSpeedTripleBoost1 { get { return _batterSpeedTripleBoost1; } }
        public int BatterSpeedTripleBoost2 { get { return _batterSpeedTripleBoost2; } }
        public int BatterSpeedTripleBoost3 { get { return _batterSpeedTripleBoost3; } }

        public int MinAvgPitchCount { get { return _minAvgPitchCount; } }
        public int MaxAvgPitchCount { get { return _maxAvgPitchCount; } }
        public float AvgPitchesPerInning { get { return _avgPitchesPerInning; } }
        public int PitcherSubInningsRemainingCheck { get { return _pitcherSubInningsRemainingCheck; } }
        public float PitcherSubLosingRunsMultiplier { get { return _pitcherSubLosingRunsMultiplier; } }
        /// <summary>
        /// These three return the list objects themselves, not copies, so a caller that adds,
        /// removes or reorders entries changes what every other reader of this asset sees.
        /// </summary>
        public List<StaminaSubThreshold> StaminaSubThresholds { get { return _staminaSubThresholds; } }
        public List<float> StaminaFilterThresholds { get { return _staminaFilterThresholds; } }
        public List<RunsAllowedThreshold> RunsAllowedThresholds { get { return _runsAllowedThresholds; } }
    }
}
