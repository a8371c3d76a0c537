/*
 * Stores catch tuning values and catch debug switches as a Unity ScriptableObject asset, with each
 * value set in the inspector and exposed through a property. Four lookup methods read those
 * fields. Two turn a catch type into its configured weight or into one minus its error rate as a
 * fraction. The other two decide whether debug output is allowed for a given fielder position or
 * fielder dispatch type. The methods share no state beyond the fields, and no call order is
 * required.
 */
using UnityEngine;

namespace Game
{
    public class CatchEditorContext : ScriptableObject
    {
        /// <summary>
        /// Debug output toggles; this class only stores them, so the code that reads them decides
        /// what each one gates.
        /// </summary>
        [SerializeField] private bool _enableCatchDebugPrint;
        [SerializeField] private bool _enableDebugPrintIsInFrontCheck;
        [SerializeField] private bool _enableDebugPrintAirCatch;
        [SerializeField] private bool _enableDebugPrintComputeCatch;
        [SerializeField] private bool _enableDebugPrintChase;
        [SerializeField] private bool _enableDebugPrintCatches;

        /// <summary>
        /// Per-position toggles read by CanDebugPrintFielder; when the all-fielders flag is true it
        /// overrides the nine individual ones.
        /// </summary>
        [SerializeField] private bool _enablePrintAllFielders;
        [SerializeField] private bool _enablePrintCatcher;
        [SerializeField] private bool _enablePrintPitcher; 
        [SerializeField] private bool _enablePrintFirstBase;
        [SerializeField] private bool _enablePrintSecondBase;
        [SerializeField] private bool _enablePrintShortstop;
        [SerializeField] private bool _enablePrintThirdBase;
        [SerializeField] private bool _enablePrintLeftFielder;
        [SerializeField] private bool _enablePrintCenterFielder;
        [SerializeField] private bool _enablePrintRightFielder;

        /// <summary>
        /// These three lack SerializeField, so Unity does not save them in the asset. They start
        /// false on each load and change only through their properties at runtime, which makes
        /// CanDebugPrintDispatchType return false until one is set.
        /// </summary>
        private bool _enablePrintHits;
        private bool _enablePrintFailedCatches;
        private bool _enablePrintUserSwitching;
        
        /// <summary>
        /// The four type weights are returned by GetCatchWeightFromType; the three zone weights are
        /// only exposed through properties in this class.
        /// </summary>
        [SerializeField] private float _catchWeightTypeDiving;
        [SerializeField] private float _catchWeightTypeJumping;
        [SerializeField] private float _catchWeightTypeReaching;
        [SerializeField] private float _catchWeightTypeStanding;
        [SerializeField] private float _catchWeightZoneAir;
        [SerializeField] private float _catchWeightZoneFront;
        [SerializeField] private float _catchWeightZoneChase;

        /// <summary>
        /// Min/max weight ranges and near/far distance bounds; nothing in this class reads them
        /// beyond their properties.
        /// </summary>
        [SerializeField] private float _catchTimeWeightMin;
        [SerializeField] private float _catchTimeWeightMax;
        [SerializeField] private float _catchDistanceWeightMin;
        [SerializeField] private float _catchDistanceWeightMax;
        [SerializeField] private float _catchDistanceNear;
        [SerializeField] private float _catchDistanceFar;

        /// <summary>
        /// Error rates on a 0 to 100 scale, since GetCatchTypeErrorChance divides them by 100.
        /// </summary>
        [SerializeField] private float _catchTypeStandingErrorRate;
        [SerializeField] private float _catchTypeReachingErrorRate;
        [SerializeField] private float _catchTypeJumpingErrorRate;
        [SerializeField] private float _catchTypeDivingErrorRate;
        
        /// <summary>
        /// Plain pass-through properties with no checks, so any value, including a negative one,
        /// can be stored.
        /// </summary>
        public bool EnableCatchDebugPrint { get { return _enableCatchDebugPrint; } set { _enableCatchDebugPrint = value; } }
        public bool EnableDebugPrintIsInFrontCheck { get { return _enableDebugPrintIsInFrontCheck; } set { _enableDebugPrintIsInFrontCheck = value; } }
        public bool EnableDebugPrintAirCatch  { get { return _enableDebugPrintAirCatch; } set { _enableDebugPrintAirCatch = value; } }
        public bool EnableDebugPrintComputeCatch { get { return _enableDebugPrintComputeCatch; } set { _enableDebugPrintComputeCatch = value; } }
        public bool EnableDebugPrintChase { get { return _enableDebugPrintChase; } set { _enableDebugPrintChase = value; } }
        public bool EnableDebugPrintCatches { get { return _enableDebugPrintCatches; } set { _enableDebugPrintCatches = value; } }
        public bool EnablePrintAllFielders { get { return _enablePrintAllFielders; } set { _enablePrintAllFielders = value; } }
        public bool EnablePrintCatcher { get { return _enablePrintCatcher; } set { _enablePrintCatcher = value; } }
        public bool EnablePrintPitcher { get { return _enablePrintPitcher; } set { _enablePrintPitcher = value; } }
        public bool EnablePrintFirstBase { get { return _enablePrintFirstBase; } set { _enablePrintFirstBase = value; } }
        public bool EnablePrintSecondBase { get { return _enablePrintSecondBase; } set { _enablePrintSecondBase = value; } }
        public bool EnablePrintShortstop { get { return _enablePrintShortstop; } set { _enablePrintShortstop = value; } }
        public bool EnablePrintThirdBase { get { return _enablePrintThirdBase; } set { _enablePrintThirdBase = value; } }
        public bool EnablePrintLeftFielder { get { return _enablePrintLeftFielder; } set { _enablePrintLeftFielder = value; } }
        public bool EnablePrintCenterFielder { get { return _enablePrintCenterFielder; } set { _enablePrintCenterFielder = value; } }
        public bool EnablePrintRightFielder { get { return _enablePrintRightFielder; } set { _enablePrintRightFielder = value; } }
        public bool EnablePrintHits { get { return _enablePrintHits; } set { _enablePrintHits = value; } }
        public bool EnablePrintFailedCatches { get { return _enablePrintFailedCatches; } set { _enablePrintFailedCatches = value; } }
        public bool EnablePrintUserSwitching { get { return _enablePrintUserSwitching; } set { _enablePrintUserSwitching = value; } }

        public float CatchWeightTypeDiving { get { return _catchWeightTypeDiving; } set { _catchWeightTypeDiving = value; } }
        public float CatchWeightTypeJumping { get { return _catchWeightTypeJumping; } set { _catchWeightTypeJumping = value; } }
        public float CatchWeightTypeReaching { get { return _catchWeightTypeReaching; } set { _catchWeightTypeReaching = value; } }
        public float CatchWeightTypeStanding { get { return _catchWeightTypeStanding; } set { _catchWeightTypeStanding = value; } }
        public float CatchWeightZoneAir { get { return _catchWeightZoneAir; } set { _catchWeightZoneAir = value; } }
        public float CatchWeightZoneFront { get { return _catchWeightZoneFront; } set { _catchWeightZoneFront = value; } }
        public float CatchWeightZoneChase { get { return _catchWeightZoneChase; } set { _catchWeightZoneChase = value; } }
        public float CatchTimeWeightMin { get { return _catchTimeWeightMin; } set { _catchTimeWeightMin = value; } }
        public float CatchTimeWeightMax { get { return _catchTimeWeightMax; } set { _catchTimeWeightMax = value; } }
        public float CatchDistanceWeightMin { get { return _catchDistanceWeightMin; } set { _catchDistanceWeightMin = value; } }
        public float CatchDistanceWeightMax { get { return _catchDistanceWeightMax; } set { _catchDistanceWeightMax = value; } }
        public float CatchDistanceNear { get { return _catchDistanceNear; } set { _catchDistanceNear = value; } }
        public float CatchDistanceFar { get { return _catchDistanceFar; } set { _catchDistanceFar = value; } }

        public float CatchTypeStandingErrorRate { get { return _catchTypeStandingErrorRate; } set { _catchTypeStandingErrorRate = value; }}
        public float CatchTypeReachingErrorRate { get { return _catchTypeReachingErrorRate; } set { _catchTypeReachingErrorRate = value; }}
        public float CatchTypeJumpingErrorRate { get { return _catchTypeJumpingErrorRate; } set { _catchTypeJumpingErrorRate = value; }}
        public float CatchTypeDivingErrorRate { get { return _catchTypeDivingErrorRate; } set { _catchTypeDivingErrorRate = value; }}
        
        /// <summary>
        /// Maps a catch type to its configured weight. Any catch type without a case here leaves
        /// the initial value and yields 0.
        /// </summary>
        public float GetCatchWeightFromType(eCatchType catchType)
        {
            float catchWeight = 0.0f;
            
            switch (catchType)
            {
                case eCatchType.Jumping:
                    catchWeight = CatchWeightTypeJumping;
                    break;
                
                case eCatchType.Diving:
                    catchWeight = CatchWeightTypeDiving;
                    break;

                case eCatchType.Reaching:
                    catchWeight = CatchWeightTypeReaching;
                    break;
                
                case eCatchType.Standing:
                    catchWeight = CatchWeightTypeStanding;
                    break;
            }

            return catchWeight;
        }

        /// <summary>
        /// Turns a percentage error rate into the fraction 1 - rate/100. A reaching rate of 15
        /// returns 0.85 and a rate of 0 returns 1. Catch types without a case keep chance at 0 and
        /// return 1.
        /// </summary>
        public float GetCatchTypeErrorChance(eCatchType catchType, bool runningCatch)
        {
            float chance = 0.0f;

            switch (catchType)
            {
                case eCatchType.Standing:
                    chance = _catchTypeStandingErrorRate;
                    break;

                case eCatchType.Reaching:
                    chance = _catchTypeReachingErrorRate;
                    break;

                case eCatchType.Jumping:
                    chance = _catchTypeJumpingErrorRate;
                    // A jumping catch made while running forces the rate to 100, so the method
                    // returns 0 whatever the configured jumping rate is.
                    if (runningCatch)
                    {
                        chance = 100.0f;
                    }
                    break;

                case eCatchType.Diving:
                    chance = _catchTypeDivingErrorRate;
                    break;

                default:
                    chance = 0.0f;
                    break;
            }

            // No clamping is applied: a rate of 120 returns -0.2, and a rate of -10 returns 1.1.
            return (1.0f - (chance / 100.0f));
        }

        /// <summary>
        /// The all-fielders switch wins outright. Otherwise the fielder's defensive position
        /// selects exactly one per-position flag.
        /// </summary>
        public bool CanDebugPrintFielder(Fielder fielder)
        {
            if (EnablePrintAllFielders)
            {
                return true;
            }

            eDefensePosition defensePosition = fielder.DefensivePosition;
            
            switch (defensePosition)
            {
                case eDefensePosition.ke_Catcher:
                    return EnablePrintCatcher;

                case eDefensePosition.ke_Pitcher:
                    return EnablePrintPitcher;

                case eDefensePosition.ke_FirstBase:
                    return EnablePrintFirstBase;

                case eDefensePosition.ke_SecondBase:
                    return EnablePrintSecondBase;

                case eDefensePosition.ke_ThirdBase:
                    return EnablePrintThirdBase;

                case eDefensePosition.ke_Shortstop:
                    return EnablePrintShortstop;

                case eDefensePosition.ke_LeftField:
                    return EnablePrintLeftFielder;

                case eDefensePosition.ke_CenterField:
                    return EnablePrintCenterFielder;

                case eDefensePosition.ke_RightField:
                    return EnablePrintRightFielder;
            }

            // Any position not matched above is printed only when the all-fielders switch is on.
            return false;
        }

        /// <summary>
        /// Maps a dispatch type to one of the three non-serialized flags; any other dispatch type
        /// returns false.
        /// </summary>
        public bool CanDebugPrintDispatchType(eFielderDispatchType fielderDispatchType)
        {
            switch (fielderDispatchType)
            {
                case eFielderDispatchType.Hit:
                    return EnablePrintHits;

                case eFielderDispatchType.FailedCatch:
                    return EnablePrintFailedCatches;

                case eFielderDispatchType.ManualSwap:
                    return EnablePrintUserSwitching;
            }

            return false;
        }
    }
}
