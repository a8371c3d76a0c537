/*
 * Drives a baseball crowd's noise from game state and play events. On each simulation logic tick,
 * Execute builds a target intensity on a 0 to 100 scale. That target is a base floor (from
 * runners, count, inning and score) plus any active timed spikes. Execute eases the current
 * intensity toward the target and maps it through curves to the volumes of three looping crowd
 * beds and the pitch of the middle one. Game model callbacks play one-shot crowd sounds and add
 * spikes to a shared list, which is cleared on fouls and at new half-innings. A separate audio
 * category is faded in or out at half-inning boundaries.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public class CrowdVO : MonoBehaviour
    {
        /// <summary>
        /// OnSafeCall plays the plain safe reaction only when the runner reached the base less than
        /// this long ago, measured on the simulation's play clock.
        /// </summary>
        private const float _kCrowdSafeReactionMaxDelay = 3.0f;
        /// <summary>
        /// Number of runners on base, batter excluded, that counts as bases loaded. It is also the
        /// threshold for the grand slam sound.
        /// </summary>
        private const int _kRunnersOnBaseLoaded = 3;
        private const int _kActiveRunnersOnBaseEmptied = 0;

        /// <summary>
        /// Name matched against the AudioController categories in Awake; the matching category is
        /// the one Execute fades in and out.
        /// </summary>
        [SerializeField]
        private string _categoryID;

        [SerializeField]
        private bool DebugCrowdAudio = false;

        /// <summary>
        /// Category found in Awake. Its Volume is raised toward the UI category volume or lowered
        /// to zero in Execute, depending on _rallyFadeIn.
        /// </summary>
        private AudioCategory _rallyCategory;
        /// <summary>
        /// Set true when a half-inning changes and false when one ends.
        /// </summary>
        private bool _rallyFadeIn = true;
        /// <summary>
        /// Volume change per second of simulation time; 1 means a full fade from 0 to a UI volume
        /// of 1 takes one second.
        /// </summary>
        private float _rallyFadeTime = 1f;

        /// <summary>
        /// Reads the game model singleton on every access rather than caching it.
        /// </summary>
        private BallGameModel _model
        {
            get
            {
                return ManagerSingleton<BallGameModel>.Instance;
            }
        }

        /// <summary>
        /// Largest change per tick to a bed's volume or pitch, so beds glide toward their curve
        /// targets instead of jumping.
        /// </summary>
        private const float CROWD_VOLUME_RATE = 0.2f;
        /// <summary>
        /// Used twice: as the base noise every floor starts from, and as the amplitude of the sine
        /// drift added to the floor.
        /// </summary>
        private const float CROWD_FLOOR_VARIATION = 5f;

        //Crowd base intensity
        [SerializeField]
        private float crowdIntensity;

        //target intensity of our crowd bed that we are approaching
        [SerializeField]
        private float crowdIntensityTarget;

        //intensity of last execute to apply the appropriate step of approaching crowd bed intensity target (basically location)
        private float crowdIntensityLast;

        //speed at which crowd bed intensity approaches target
        private float crowdTargetSpeed;

        //list of all our current spikes applied to our crowd
        private List<CrowdSpike> activeCrowdSpikes;

        //total of all active spikes, should be capped at 1 per crowdbed intensity limit
        [SerializeField]
        private float crowdSpikeTotal;

        //floor value set in relation to crowd mods as well as base floor intensity
        private float crowdIntensityFloor;

        //eliminate humdrum insignificant floating noise around crowd floor, keeps things moving
        //and slightly separates crowds being in a "stiff" lifeless state
        private float crowdIntensityFloorMod;

        /// <summary>
        /// Top of the intensity scale. Targets are clamped to it, spikes fill the headroom below
        /// it, and the bed curves are evaluated against it.
        /// </summary>
        const float CROWD_INTENSITY_MAX = 100f;
        /// <summary>
        /// Factor applied to a spike's value when the reaction favours the away side. For example,
        /// a 0.13 spike becomes about 0.08.
        /// </summary>
        const float AWAY_CROWD_MODIFIER = 0.618f;

        // whether the no-doubt home run spike has already been applied
        bool noDoubtHR = false;

        // set when the ball falls in play, triggers a spike once the ball is in the outfield
        bool ballFellInPlay = false;

        /// <summary>
        /// Last offensive event. OnPlayReset uses it to play a delayed single, double or triple
        /// sound. Fouls, outs and resets clear it.
        /// </summary>
        eOffenseEvent prevOffensivePlayResult;

        //no spike floating value to freeze crowdIntensityFloatingFloor while spikes are added then reset when they are all gone
        float crowdIntensityFreeze = 0f;

        //Crowd modifier levels
        const float CROWD_MOD_RUNNER_FIRST = 5f;
        /// <summary>
        /// Added when two runners are on, or one runner starting on second or third.
        /// </summary>
        const float CROWD_MOD_RUNNER_SCORING_POSITION = 15f;
        /// <summary>
        /// Added when three runners are on base.
        /// </summary>
        const float CROWD_MOD_BASES_LOADED = 30f;
        /// <summary>
        /// Multiplied by the current outs when the batter has two strikes, so it adds 0, 5 or 10.
        /// </summary>
        const float CROWD_MOD_FULL_STRIKES = 5f;
        /// <summary>
        /// Added when the batter has three balls.
        /// </summary>
        const float CROWD_MOD_FULL_BALLS = 5f;
        /// <summary>
        /// Distance from home plate past which a ball that fell in play is treated as reaching the
        /// outfield.
        /// </summary>
        const float CROWD_MOD_INFIELD_DIST = 42f;

        //Bed Audio Curves
        [SerializeField]
        private AnimationCurve lowCrowdBedVol;
        /// <summary>
        /// Each bed curve maps crowd intensity to that bed's target volume (or pitch for
        /// medCrowdBedPitch), recomputed every tick in UpdateCrowdBedVolumes.
        /// </summary>
        [SerializeField]
        private AnimationCurve medCrowdBedVol;
        [SerializeField]
        private AnimationCurve highCrowdBedVol;
        [SerializeField]
        private AnimationCurve medCrowdBedPitch;

        /// <summary>
        /// Rise and falloff curves turn the gap between current and target intensity into the step
        /// size for that tick, so approach speed can depend on how far away the target is.
        /// </summary>
        [SerializeField]
        private AnimationCurve crowdIntensityRise;
        [SerializeField]
        private AnimationCurve crowdIntensityFalloff;

        /// <summary>
        /// The inning curve's output is multiplied by the score-difference curve's output. Together
        /// they give one additive term to the noise floor.
        /// </summary>
        [SerializeField]
        private AnimationCurve InningModifier;
        [SerializeField]
        private AnimationCurve ScoreDiffModifier;


        /// <summary>
        /// Latest curve outputs; the bed objects move toward these by CROWD_VOLUME_RATE each tick.
        /// </summary>
        float lowVolTarget;
        float medVolTarget;
        float highVolTarget;
        float medPitchTarget;
        
        /// <summary>
        /// Pooled references to the three looping beds started in OnIntroStarted. The matching
        /// objects stay null until then, and OnDestroy resets and drops them.
        /// </summary>
        private PoolableReference<AudioObject> lowBedReference;
        private AudioObject lowBedObject;
        private PoolableReference<AudioObject> medBedReference;
        private AudioObject medBedObject;
        private PoolableReference<AudioObject> highBedReference;
        private AudioObject highBedObject;

        /// <summary>
        /// Short spikes used for throws at bases; they last 2 time units of the audio DSP clock.
        /// </summary>
        CrowdSpike shortSpikeHighReaction = new CrowdSpike
        {
            crowdSpikeValue = 0.55f,
            crowdSpikeLifetime = 2f
        };
        CrowdSpike shortSpikeMedReaction = new CrowdSpike
        {
            crowdSpikeValue = 0.34f,
            crowdSpikeLifetime = 2f
        };
        CrowdSpike shortSpikeLowReaction = new CrowdSpike
        {
            crowdSpikeValue = 0.21f,
            crowdSpikeLifetime = 2f
        };
        /// <summary>
        /// Reaction presets. crowdSpikeValue is the fraction of the remaining headroom to 100 a
        /// spike claims, and crowdSpikeLifetime is how long it stays active on the DSP clock.
        /// </summary>
        CrowdSpike maximumReaction = new CrowdSpike
        {
            crowdSpikeValue = 1f,
            crowdSpikeLifetime = 8f
        };
        CrowdSpike highestReaction = new CrowdSpike
        {
            crowdSpikeValue = 0.89f,
            crowdSpikeLifetime = 8f
        };
        CrowdSpike highReaction = new CrowdSpike
        {
            crowdSpikeValue = 0.55f,
            crowdSpikeLifetime = 5f
        };
        CrowdSpike medHighReaction = new CrowdSpike
        {
            crowdSpikeValue = 0.34f,
            crowdSpikeLifetime = 5f
        };
        CrowdSpike medLowReaction = new CrowdSpike
        {
            crowdSpikeValue = 0.21f,
            crowdSpikeLifetime = 3f
        };
        CrowdSpike lowReaction = new CrowdSpike
        {
            crowdSpikeValue = 0.13f,
            crowdSpikeLifetime = 3f
        };
        CrowdSpike lowestReaction = new CrowdSpike
        {
            crowdSpikeValue = 0.08f,
            crowdSpikeLifetime = 2f
        };


        #region Monobehaviors

        /// <summary>
        /// Starts the spike list before subscribing, because Execute and the event handlers use it
        /// as soon as events arrive. Every subscription here has a matching removal in OnDestroy.
        /// </summary>
        public void Awake()
        {
            // Looks up the category whose Name equals _categoryID.
            _rallyCategory = System.Array.Find(SingletonMonoBehaviour<AudioController>.Instance.AudioCategories, (x => x.Name == _categoryID));

            lowBedReference = new PoolableReference<AudioObject>();
            medBedReference = new PoolableReference<AudioObject>();
            highBedReference = new PoolableReference<AudioObject>();

            activeCrowdSpikes = new List<CrowdSpike>();

            // Execute runs on the simulation's logic tick, not on Unity's Update, so it receives
            // the simulation's deltaTime.
            ManagerSingleton<SimulationManager>.Instance.OnLogic += Execute;
            ManagerSingleton<SimulationManager>.Instance.OnPauseChanged += OnPauseChanged;

            _model.OnIntroStarted += OnIntroStarted;
            _model.OnBallCaught += OnBallCaught;
            _model.OnPitchResult += OnPitchResult;
            _model.OnBallDead += OnBallDead;
            _model.OnBallHit += OnBallHit;
            _model.OnOffenseEvent += OnOffenseEvent;
            _model.OnOut += OnOut;
            _model.OnPickOffIntent += OnPickOffIntent;
            _model.OnCatchFailed += OnBallCatchError;
            _model.OnStealAttempt += OnStealAttempt;
            _model.OnSafeCall += OnSafeCall;
            _model.OnRunScored += OnRunScored;
            _model.OnPlayReset += OnPlayReset;
            _model.OnRestoreInProgressGame += OnRestoreInProgressGame;
            _model.OnHalfInningOver += OnHalfInningOver;
            _model.OnHalfInningChanged += OnHalfInningChanged;
            // The strike count callback is registered through a method pair rather than an event.
            _model.AddStrikeCountDelegate(OnStrikeCount);
            _model.OnBallFellInPlay += OnBallFellInPlay;

            _model.OnThrowBall += OnThrowBall;
        }


        /// <summary>
        /// Each singleton is checked first because either may already be torn down during scene or
        /// application shutdown. The bed references and the spike list are released only inside the
        /// model branch.
        /// </summary>
        private void OnDestroy()
        {
            if (ManagerSingleton<BallGameModel>.IsValid())
            {
                _model.OnIntroStarted -= OnIntroStarted;
                _model.OnBallCaught -= OnBallCaught;
                _model.OnPitchResult -= OnPitchResult;
                _model.OnBallDead -= OnBallDead;
                _model.OnBallHit -= OnBallHit;
                _model.OnOffenseEvent -= OnOffenseEvent;
                _model.OnOut -= OnOut;
                _model.OnPickOffIntent -= OnPickOffIntent;
                _model.OnCatchFailed -= OnBallCatchError;
                _model.OnStealAttempt -= OnStealAttempt;
                _model.OnSafeCall -= OnSafeCall;
                _model.OnRunScored -= OnRunScored;
                _model.OnPlayReset -= OnPlayReset;
                _model.OnRestoreInProgressGame -= OnRestoreInProgressGame;
                _model.OnHalfInningOver -= OnHalfInningOver;
                _model.OnHalfInningChanged -= OnHalfInningChanged;
                _model.RemoveStrikeCountDelegate(OnStrikeCount);
                _model.OnBallFellInPlay -= OnBallFellInPlay;
                _model.OnThrowBall -= OnThrowBall;

                // Resetting the pooled references before nulling them releases the bed audio
                // objects held since the intro.
                lowBedReference.Reset();
                medBedReference.Reset();
                highBedReference.Reset();

                lowBedObject = null;
                medBedObject = null;
                highBedObject = null;

                lowBedReference = null;
                medBedReference = null;
                highBedReference = null;

                activeCrowdSpikes.Clear();
                activeCrowdSpikes = null;
            }

            if (ManagerSingleton<SimulationManager>.IsValid())
            {
                ManagerSingleton<SimulationManager>.Instance.OnLogic -= Execute;
                ManagerSingleton<SimulationManager>.Instance.OnPauseChanged -= OnPauseChanged;
            }
        }

        /// <summary>
        /// The order matters: the target is computed first, then the current intensity steps toward
        /// it, then the bed volumes follow the new intensity.
        /// </summary>
        public void Execute(float deltaTime)
        {
            UpdateCrowdBedIntensity();
            SetCrowdIntensity();
            UpdateCrowdBedVolumes();

            // Fade in stops at the UI category's current volume; fade out stops at zero. Each is
            // clamped after the step so a large deltaTime cannot overshoot.
            if (_rallyFadeIn && _rallyCategory.Volume < AudioController.GetCategoryVolume("UI"))
            {
                _rallyCategory.Volume += (_rallyFadeTime * deltaTime);
                _rallyCategory.Volume = Mathf.Min(AudioController.GetCategoryVolume("UI"), _rallyCategory.Volume);
            }
            else if (!_rallyFadeIn && _rallyCategory.Volume > 0f)
            {
                _rallyCategory.Volume -= (_rallyFadeTime * deltaTime);
                _rallyCategory.Volume = Mathf.Max(0f, _rallyCategory.Volume);
            }
        }
        #endregion

        #region Update

        /// <summary>
        /// Builds crowdIntensityTarget from either the active spikes or the moving floor, then
        /// clamps it.
        /// </summary>
        private void UpdateCrowdBedIntensity()
        {
            //Use runnersWithoutBatter to get active base runners for crowd modifiers
            crowdIntensityFloor = ComputeCrowdNoiseLevel();
            //set up floating floor value range
            crowdIntensityFloorMod = Mathf.Sin(Time.time / 2) * CROWD_FLOOR_VARIATION;

            // Applies the maximum spike once per no-doubter: the latch stays set until the model
            // stops reporting a no-doubter, then re-arms.
            if (!noDoubtHR && _model.IsNoDoubter)
            {
                ApplyCrowdSpike(maximumReaction, !_model.IsHomeTeamPitching());
                noDoubtHR = true;
            }
            else if (!_model.IsNoDoubter)
            {
                noDoubtHR = false;
            }


            // ballFellInPlay is set by OnBallFellInPlay. The spike fires on the first tick the
            // ball's ground position lies past CROWD_MOD_INFIELD_DIST from home plate, and the
            // flag is then cleared so it fires once.
            if (ballFellInPlay && Vector3.Distance(SimMathConstants.HomePlatePosition, _model.Baseball.GetGroundPosition()) > CROWD_MOD_INFIELD_DIST)
            {
                DebugAudio("BallFellInPlay & is in Outfield");
                ApplyCrowdSpike(medHighReaction, !_model.IsHomeTeamPitching());
                ballFellInPlay = false;
            }

            // Rebuilt from scratch every tick from whatever spikes are still in the list.
            crowdSpikeTotal = 0f;

            if (activeCrowdSpikes.Count > 0)
            {
                // Freezes the intensity at the moment spikes begin, so later spikes stack on that
                // level rather than on an already raised intensity.
                if (crowdIntensityFreeze == 0f)
                {
                    crowdIntensityFreeze = crowdIntensity;
                }

                // Each spike adds its value times the headroom left after the frozen base and the
                // spikes before it. Example with base 20 and spikes 0.55 and 0.34: first adds 80 ×
                // 0.55 = 44, second adds 36 × 0.34 = 12.24, giving target 76.24. With values at
                // most 1 the sum stays within 100.
                for (int i = 0; i < activeCrowdSpikes.Count; i++)
                {
                    crowdSpikeTotal += (CROWD_INTENSITY_MAX - (crowdIntensityFreeze + crowdSpikeTotal)) * activeCrowdSpikes[i].crowdSpikeValue;
                }
                
                crowdIntensityTarget = crowdIntensityFreeze + crowdSpikeTotal;

                // Expired spikes are removed after summing, so a spike still counts on the tick it
                // expires. Iterating backward keeps indices valid while removing.
                for (int i = (activeCrowdSpikes.Count - 1); i >= 0; i--)
                {
                    if ((AudioSettings.dspTime - activeCrowdSpikes[i].crowdSpikeTimestamp) > activeCrowdSpikes[i].crowdSpikeLifetime)
                    {
                        activeCrowdSpikes.RemoveAt(i);
                    }
                }
            }
            else
            {
                // Clearing the freeze lets the next batch of spikes capture a fresh base
                // intensity.
                crowdIntensityFreeze = 0f;
                // The floor plus a sine drift of ±5 over a period of about 12.6 seconds keeps the
                // idle crowd from sitting at one fixed level.
                crowdIntensityTarget = crowdIntensityFloor + crowdIntensityFloorMod;
            }


            if (crowdIntensityTarget >= CROWD_INTENSITY_MAX)
            {
                crowdIntensityTarget = CROWD_INTENSITY_MAX;
            }
            else if (crowdIntensityTarget < crowdIntensityFloorMod)
            {
                crowdIntensityTarget = crowdIntensityFloorMod;
            }
        }

        /// <summary>
        /// Picks the falloff curve when the target is below the last intensity and the rise curve
        /// otherwise. It then moves by at most the curve's step per tick, so the intensity never
        /// overshoots the target.
        /// </summary>
        private void SetCrowdIntensity()
        {
            float currentTargetDiff = Mathf.Abs((crowdIntensityLast - crowdIntensityTarget));

            // now that we have a target for our intensity, go there
            // from floor to rise and fall-off to a new floor
            if (crowdIntensityTarget < crowdIntensityLast)
            {
                crowdTargetSpeed =  ManagerSingleton<AudioScripts>.Instance.ApplyCurve(crowdIntensityFalloff, currentTargetDiff);
            }
            else
            {
                crowdTargetSpeed = ManagerSingleton<AudioScripts>.Instance.ApplyCurve(crowdIntensityRise, currentTargetDiff);
            }

            crowdIntensity = Mathf.MoveTowards(crowdIntensityLast, crowdIntensityTarget, crowdTargetSpeed);
            crowdIntensityLast = crowdIntensity;
        }

        private void UpdateCrowdBedVolumes()
        {
            // Each curve is evaluated through AudioScripts.ApplyCurve against the full intensity
            // scale of CROWD_INTENSITY_MAX.
            lowVolTarget = ManagerSingleton<AudioScripts>.Instance.ApplyCurve(lowCrowdBedVol, crowdIntensity, true, CROWD_INTENSITY_MAX);
            medVolTarget = ManagerSingleton<AudioScripts>.Instance.ApplyCurve(medCrowdBedVol, crowdIntensity, true, CROWD_INTENSITY_MAX);
            highVolTarget = ManagerSingleton<AudioScripts>.Instance.ApplyCurve(highCrowdBedVol, crowdIntensity, true, CROWD_INTENSITY_MAX);
            medPitchTarget = ManagerSingleton<AudioScripts>.Instance.ApplyCurve(medCrowdBedPitch, crowdIntensity, true, CROWD_INTENSITY_MAX);

            // The beds exist only after OnIntroStarted; until then these checks skip them.
            if (lowBedObject != null)
            {
                lowBedObject.volumeItem = Mathf.MoveTowards(lowBedObject.volumeItem, lowVolTarget, CROWD_VOLUME_RATE);
            }

            if (medBedObject != null)
            {
                medBedObject.volumeItem = Mathf.MoveTowards(medBedObject.volumeItem, medVolTarget, CROWD_VOLUME_RATE);
                medBedObject.pitch = Mathf.MoveTowards(medBedObject.pitch, medPitchTarget, CROWD_VOLUME_RATE);
            }

            if (highBedObject != null)
            {
                highBedObject.volumeItem = Mathf.MoveTowards(highBedObject.volumeItem, highVolTarget, CROWD_VOLUME_RATE);
            }
        }

        /// <summary>
        /// Stamps the spike with the current DSP time, which the expiry check in
        /// UpdateCrowdBedIntensity measures against. When isPositive is false, the spike's value is
        /// scaled by AWAY_CROWD_MODIFIER before it is added.
        /// </summary>
        private void ApplyCrowdSpike(CrowdSpike crowdSpike, bool isPositive = true)
        {
            crowdSpike.crowdSpikeTimestamp = AudioSettings.dspTime;

            // modify values for away team reactions
            if (!isPositive)
            {
                crowdSpike.crowdSpikeValue *= AWAY_CROWD_MODIFIER;            
            }

            activeCrowdSpikes.Add(crowdSpike);
        }

        /// <summary>
        /// Drops every active spike, so the next tick falls back to the floor target and clears the
        /// freeze.
        /// </summary>
        private void ResetCrowdSpike()
        {
            activeCrowdSpikes.Clear();
        }
       


        #endregion
        #region Pause
        /// <summary>
        /// Pause changes only ask AudioScripts to reapply crowd attenuation; the spike and
        /// intensity state are left as they are.
        /// </summary>
        public void OnPauseChanged(bool pause, bool comeFromPauseMenu)
        {
            ManagerSingleton<AudioScripts>.Instance.SetCrowdAttenuation();
        }
        #endregion

        #region Generate Crowd Bed Intensity Target

        /// <summary>
        /// Example: bases loaded, two strikes, three balls, two outs gives 5 + 30 + 10 + 5 = 50,
        /// plus the inning and score term.
        /// </summary>
        private float ComputeCrowdNoiseLevel()
        {
            // With no runners, no special count and a zero inning and score term, the floor is
            // this constant alone.
            float baseCrowdNoise = CROWD_FLOOR_VARIATION;

            if (_model.RunnerCollection != null)
            {
                // Runners on base excluding the batter.
                int activeRunners = _model.RunnerCollection.ActiveRunnersWithoutBatter.Count;

                if (activeRunners > 0)
                {
                    if (activeRunners == _kRunnersOnBaseLoaded)
                    {
                        baseCrowdNoise += CROWD_MOD_BASES_LOADED;
                    }
                    else if (activeRunners == 2)
                    {
                        baseCrowdNoise += CROWD_MOD_RUNNER_SCORING_POSITION;
                    }
                    else
                    {
                        // Runner counts other than two or three use the start base of the first
                        // listed runner. Base types other than first, second and third add
                        // nothing.
                        switch (_model.RunnerCollection.ActiveRunnersWithoutBatter.First().StartBase.BaseType)
                        {
                            case eBaseType.ke_FirstBase:
                                baseCrowdNoise += CROWD_MOD_RUNNER_FIRST;
                                break;
                            case eBaseType.ke_SecondBase:
                            case eBaseType.ke_ThirdBase:
                                baseCrowdNoise += CROWD_MOD_RUNNER_SCORING_POSITION;
                                break;
                        }
                    }
                }
            }

            // Combination of Inning & Score difference multipliers
            baseCrowdNoise += ManagerSingleton<AudioScripts>.Instance.ApplyCurve(InningModifier, _model.Inning) * ManagerSingleton<AudioScripts>.Instance.ApplyCurve(ScoreDiffModifier,(_model.Score.GetTotalTeamRuns(TeamSide.Home) - _model.Score.GetTotalTeamRuns(TeamSide.Away)));

            if (_model.CurrentAtBat != null)
            {
                // Applied only when an at-bat exists; with no at-bat the count adds nothing.
                baseCrowdNoise += _model.CurrentAtBat.Strikes == 2 ? CROWD_MOD_FULL_STRIKES * _model.Outs : 0f;

                baseCrowdNoise += _model.CurrentAtBat.Balls == 3 ? CROWD_MOD_FULL_BALLS : 0f;
            }

            return baseCrowdNoise;
        }


        #endregion
        #region Event Callbacks

        /// <summary>
        /// Plays the start-of-game sound, then starts the three bed loops and keeps their objects
        /// so UpdateCrowdBedVolumes can drive them every tick.
        /// </summary>
        private void OnIntroStarted()
        {
            ManagerSingleton<AudioScripts>.Instance.CrowdStartGameSound.Play();
            
            //Start playing bed/ambient
            lowBedReference.Set(ManagerSingleton<AudioScripts>.Instance.CrowdDefaultLowSound.Play());
            medBedReference.Set(ManagerSingleton<AudioScripts>.Instance.CrowdDefaultMediumSound.Play());
            highBedReference.Set(ManagerSingleton<AudioScripts>.Instance.CrowdDefaultStrongSound.Play());

            //Get the low bed object for controlling the volume
            lowBedObject = lowBedReference.Get();

            //Get the medium bed object for controlling the volume
            medBedObject = medBedReference.Get();

            //Get the strong bed object for controlling the volume
            highBedObject = highBedReference.Get();

        }
        private void OnBallCaught(Fielder fielder, CatchInfo catchInfo)
        {

            // Catch types other than standing, reaching and jumping play no catch sound.
            if (catchInfo.CatchType == eCatchType.Standing || catchInfo.CatchType == eCatchType.Reaching)
            {
                DebugAudio("Ball caught standing or reaching");
                ManagerSingleton<AudioScripts>.Instance.CrowdCatchSuccessSound.Play(_model.IsHomeTeamPitching());
            }
            else if (catchInfo.CatchType == eCatchType.Jumping)
            {
                DebugAudio("Ball caught Jumping/Diving");
                ManagerSingleton<AudioScripts>.Instance.CrowdCatchSuccessSpecialSound.Play(_model.IsHomeTeamPitching());
            }
        }

        //Spike for HIT types
        private void OnBallHit(eHitType hitType, CatchInfo catchInfo, eDefensePosition bestCatcher)
        {
            DebugAudio("Ball Hit " + hitType.ToString());
            // A trajectory judged foul still gets a medium-low spike, but through the else branch
            // instead of the hit-type switch.
            bool isPlayAllowed = !ManagerSingleton<BallGameModel>.Instance.Baseball.TrajectoryIsConsiderFoul();
            if (isPlayAllowed)
            {
                // Line drives and fly balls get the medium-high spike; bunts, pop ups and ground
                // balls get the medium-low one. None of them is scaled for the away side, and
                // other hit types add nothing.
                switch (hitType)
                {
                    case eHitType.Bunt:
                        ApplyCrowdSpike(medLowReaction);
                        break;

                    case eHitType.LineDrive:
                        ApplyCrowdSpike(medHighReaction);
                        break;

                    case eHitType.PopUp:
                        ApplyCrowdSpike(medLowReaction);
                        break;

                    case eHitType.SlowGroundBall:
                        ApplyCrowdSpike(medLowReaction);
                        break;

                    case eHitType.FlyBall:
                        ApplyCrowdSpike(medHighReaction);
                        break;

                    case eHitType.FastGroundBall:
                        ApplyCrowdSpike(medLowReaction);
                        break;
                }
            }
            else
            {
                ApplyCrowdSpike(medLowReaction);
            }
        }

        private void OnStrikeCount(eStrikeCountChange change, bool foul, PitchData pitchData)
        {
            switch (change)
            {
                case eStrikeCountChange.None:
                case eStrikeCountChange.Strike:
                    // A foul on either a strike or no count change follows the same path as
                    // PlayResult.Foul in OnPitchResult. It clears all spikes, the pending hit
                    // result and the fell-in-play flag, and stops the fly ball sound with
                    // Stop(1f).
                    if (foul)
                    {
                        ManagerSingleton<AudioScripts>.Instance.CrowdFoulBallSound.Play(_model.IsHomeTeamPitching());
                        ResetCrowdSpike();
                        prevOffensivePlayResult = eOffenseEvent.None;
                        ballFellInPlay = false;
                        ManagerSingleton<AudioScripts>.Instance.GameplayFlyBall.Stop(1f);
                    }
                break;
            }
        }


        private void OnPitchResult(PlayResult result)
        {
            switch (result)
            {
                case PlayResult.Foul:
                    ManagerSingleton<AudioScripts>.Instance.CrowdFoulBallSound.Play(_model.IsHomeTeamPitching());
                    ResetCrowdSpike();
                    prevOffensivePlayResult = eOffenseEvent.None;
                    ballFellInPlay = false;
                    ManagerSingleton<AudioScripts>.Instance.GameplayFlyBall.Stop(1f);
                    break;
                case PlayResult.Ball:
                    // Balls is read after the pitch is counted, so a value of 4 or more means a
                    // walk.
                    if (_model.CurrentAtBat.Balls <= 3)
                    {
                        DebugAudio("Pitch Caught resulting to : Ball");
                        ManagerSingleton<AudioScripts>.Instance.CrowdBallSound.Play(!_model.IsHomeTeamPitching());
                    }
                    else
                    {
                        DebugAudio("Pitch Caught resulting to : Walk");
                        ManagerSingleton<AudioScripts>.Instance.CrowdWalkSound.Play(!_model.IsHomeTeamPitching());
                        ApplyCrowdSpike(lowReaction, !_model.IsHomeTeamPitching());
                    }
                    break;
                case PlayResult.Strike:
                    // A Strikes value above 2 means strike three. The bunt flag chooses between
                    // the two strikeout sounds, and both add the same spike.
                    if (_model.CurrentAtBat.Strikes <= 2)
                    {
                        DebugAudio("Pitch Caught resulting to : Strike");
                        ManagerSingleton<AudioScripts>.Instance.CrowdStrikeSound.Play(_model.IsHomeTeamPitching());
                    }
                    else
                    {
                        if (_model.WasBallBunted)
                        {
                            DebugAudio("Pitch Caught resulting to : Strike out while bunting");
                            ManagerSingleton<AudioScripts>.Instance.CrowdFoulBunt2StrikeOutSound.Play(_model.IsHomeTeamPitching());

                        }
                        else
                        {
                            DebugAudio("Pitch Caught resulting to : Strike out");
                            ManagerSingleton<AudioScripts>.Instance.CrowdStrikeOutSound.Play(_model.IsHomeTeamPitching());
                        }

                        // Spikes passed IsHomeTeamPitching favour the fielding side: full strength
                        // when the home team is pitching and scaled by 0.618 otherwise. Offensive
                        // reactions pass the negation.
                        ApplyCrowdSpike(medLowReaction, _model.IsHomeTeamPitching());
                    }
                    break;
            }
        }
        private void OnBallDead(eDeadBallType type)
        {
            // Other dead ball types produce no crowd reaction here.
            if (type == eDeadBallType.HitByPitch)
            {
                DebugAudio("Ball Dead resulting to : Hit by Pitch");
                ManagerSingleton<AudioScripts>.Instance.CrowdHitByPitchSound.Play(_model.IsHomeTeamPitching());
                ApplyCrowdSpike(medLowReaction, !_model.IsHomeTeamPitching());
            }
        }
        private void OnOffenseEvent(eOffenseEvent offenseEvent, Runner runner, uint runnersOnBase)
        {
            // Stored for every event, including ones with no case below, so OnPlayReset can react
            // to it later.
            prevOffensivePlayResult = offenseEvent;

            switch (offenseEvent)
            {
                case eOffenseEvent.Single:
                    DebugAudio("Offense Event : Single");
                    ApplyCrowdSpike(lowReaction, !_model.IsHomeTeamPitching());
                    break;
                case eOffenseEvent.Double:
                    DebugAudio("Offense Event : Double");
                    ApplyCrowdSpike(medLowReaction, !_model.IsHomeTeamPitching());
                    break;
                case eOffenseEvent.Triple:
                    DebugAudio("Offense Event : Triple");
                    ApplyCrowdSpike(medHighReaction, !_model.IsHomeTeamPitching());
                    break;
                case eOffenseEvent.GroundRuleDouble:
                    DebugAudio("Offense Event : Ground Rule Double");
                    ManagerSingleton<AudioScripts>.Instance.CrowdGroundRuleDoubleSound.Play(!_model.IsHomeTeamPitching());
                    ApplyCrowdSpike(highReaction, !_model.IsHomeTeamPitching());
                    break;
                case eOffenseEvent.HomeRun:

                    ApplyCrowdSpike(highestReaction, !_model.IsHomeTeamPitching());

                    // A live ball on a home run takes the inside-the-park branch. Only dead-ball
                    // home runs check for a grand slam.
                    if (!ManagerSingleton<BallGameModel>.Instance.IsBallDead)
                    {
                        DebugAudio("Offense Event : Home Run - Inside park");
                        ManagerSingleton<AudioScripts>.Instance.CrowdHomeRunInsideParkSound.Play(!_model.IsHomeTeamPitching());
                    }
                    else if (runnersOnBase >= _kRunnersOnBaseLoaded)
                    {
                        DebugAudio("Offense Event : Grand Slam");
                        ManagerSingleton<AudioScripts>.Instance.CrowdGrandSlamSound.Play(!_model.IsHomeTeamPitching());
                    }
                    else
                    {
                        DebugAudio("Offense Event : Home Run");
                        ManagerSingleton<AudioScripts>.Instance.CrowdHomeRunSound.Play(!_model.IsHomeTeamPitching());
                    }
                    break;
            }
        }
        private void OnOut(Runner runner, eOutType outType, int playOutCount)
        {
            // Strikeouts skip this block, since OnPitchResult already reacts to them, but they
            // still reach the third-out check below.
            if (outType != eOutType.StrikeOut)
            {
                if (_model.StealAttemptOngoing)
                {
                    DebugAudio("Out on Caught Stealing");
                    ManagerSingleton<AudioScripts>.Instance.CrowdCaughtStealingSound.Play(_model.IsHomeTeamPitching());
                    ApplyCrowdSpike(medHighReaction, _model.IsHomeTeamPitching());
                }
                else
                {
                    // playOutCount values other than 1, 2 or 3 play nothing.
                    switch (playOutCount)
                    {
                        case 1:
                            {
                                DebugAudio("Out : Single Play");
                                ManagerSingleton<AudioScripts>.Instance.CrowdOutSound.Play(_model.IsHomeTeamPitching());
                                ApplyCrowdSpike(medLowReaction, _model.IsHomeTeamPitching());
                                break;
                            }
                        case 2:
                            {
                                DebugAudio("Out : Double Play");
                                ManagerSingleton<AudioScripts>.Instance.CrowdDoublePlaySound.Play(_model.IsHomeTeamPitching());
                                ApplyCrowdSpike(medHighReaction, _model.IsHomeTeamPitching());
                                break;
                            }
                        case 3:
                            {
                                DebugAudio("Out : Triple Play");
                                ManagerSingleton<AudioScripts>.Instance.CrowdTriplePlaySound.Play(_model.IsHomeTeamPitching());
                                ApplyCrowdSpike(highReaction, _model.IsHomeTeamPitching());
                                break;
                            }
                    }
                }
            }

            // Reads the total outs after this out, whatever kind of out it was.
            if (ManagerSingleton<BallGameModel>.Instance.Outs == 3)
            {
                DebugAudio("Third Out");
                ManagerSingleton<AudioScripts>.Instance.CrowdThirdOutSound.Play(_model.IsHomeTeamPitching());
            }

            // Cleared so an out on the play suppresses the delayed single, double or triple sound
            // in OnPlayReset.
            prevOffensivePlayResult = eOffenseEvent.None;
        }

        private void OnPickOffIntent(eThrowLocation loc)
        {
            DebugAudio("PickOff Attempt");
            ManagerSingleton<AudioScripts>.Instance.CrowdPickoffAttemptSound.Play(_model.IsHomeTeamPitching());
            ApplyCrowdSpike(lowestReaction, _model.IsHomeTeamPitching());
        }


        private void OnBallCatchError(bool isError, Fielder failedCatcher)
        {
            // Calls with isError false produce no reaction.
            if (isError)
            {
                DebugAudio("Catch Error");
                ManagerSingleton<AudioScripts>.Instance.CrowdErrorSound.Play(!_model.IsHomeTeamPitching());
            }
        }
        private void OnStealAttempt(eBaseType theBase, Runner runner)
        {
            DebugAudio("Steal Attempt");
            // The steal attempt sound is played without the pitching-side flag. The spike grows
            // with the target base, and a steal of first adds none.
            ManagerSingleton<AudioScripts>.Instance.CrowdStealAttemptSound.Play();

            switch (theBase)
            {
                case eBaseType.ke_SecondBase:
                    ApplyCrowdSpike(lowReaction, _model.IsHomeTeamPitching());
                    break;
                case eBaseType.ke_ThirdBase:
                    ApplyCrowdSpike(medLowReaction, _model.IsHomeTeamPitching());
                    break;
                case eBaseType.ke_HomePlate:
                    ApplyCrowdSpike(medHighReaction, _model.IsHomeTeamPitching());
                    break;
            }
        }
        private void OnSafeCall(Runner runner, eBaseType baseType)
        {
            // A steal of home gets the high spike and its own sound; other stolen bases share the
            // medium-low reaction.
            if (_model.StealAttemptOngoing)
            {
                if (baseType == eBaseType.ke_HomePlate)
                {
                    DebugAudio("Safe on steal of home plate");
                    ManagerSingleton<AudioScripts>.Instance.CrowdStolenBaseHomeSound.Play(!_model.IsHomeTeamPitching());
                    ApplyCrowdSpike(highReaction, !_model.IsHomeTeamPitching());
                }
                else
                {
                    DebugAudio("Safe on steal of " + baseType.ToString());
                    ManagerSingleton<AudioScripts>.Instance.CrowdStolenBaseSound.Play(!_model.IsHomeTeamPitching());
                    ApplyCrowdSpike(medLowReaction, !_model.IsHomeTeamPitching());
                }
            }
            else if (baseType != eBaseType.ke_HomePlate && ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime - runner.CurrentBaseReachedTime < _kCrowdSafeReactionMaxDelay)
            {
                DebugAudio("Safe on " + baseType.ToString());
                ManagerSingleton<AudioScripts>.Instance.CrowdSafeSound.Play(!_model.IsHomeTeamPitching());
                ApplyCrowdSpike(medLowReaction, !_model.IsHomeTeamPitching());
            }
        }

        void OnHalfInningChanged()
        {
            _rallyFadeIn = true;
        }

        void OnHalfInningOver()
        {
            _rallyFadeIn = false;
            // Runs the reset path with newHalfInning false, so active spikes are not cleared here.
            OnPlayReset(false, false);
        }

        void OnBallFellInPlay()
        {
            ballFellInPlay = true;
        }

        /// <summary>
        /// Each matching runner adds its own spike, so one throw can add several.
        /// </summary>
        private void OnThrowBall(eDefensePosition throwingFielder, eThrowLocation throwLocation, eThrowType throwType)
        {
            // check if a runner is being thrown out at the bases and applies a crowd spike based on the base
            foreach (var runner in ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ActiveRunners)
            {
                // Reacts only to runners heading for the thrown-to base who are not yet safe and
                // not stealing.
                if (runner.TargetBaseType == throwLocation && (!runner.IsSafeAtCurrentBase && !runner.IsStealing))
                {
                    DebugAudio("Trying to throw out runner at " + throwLocation);
                    switch (throwLocation)
                    {
                        case eThrowLocation.ke_FirstBase:
                            ApplyCrowdSpike(shortSpikeMedReaction, true);
                            break;
                        case eThrowLocation.ke_SecondBase:
                            ApplyCrowdSpike(shortSpikeMedReaction, true);
                            break;
                        case eThrowLocation.ke_ThirdBase:
                        case eThrowLocation.ke_HomePlate:
                            // Throws to third or home get the higher short spike. All throw spikes
                            // use full value with no away scaling.
                            ApplyCrowdSpike(shortSpikeHighReaction, true);
                            break;
                    }
                }
            }
        }

        private void OnPlayReset(bool newHalfInning, bool newBatter)
        {
            // Only a new half-inning clears spikes; other resets let them expire on their own.
            if (newHalfInning)
            {
                ResetCrowdSpike();
            }
            
            ballFellInPlay = false;
            
            // The hit sound plays here at the end of the play rather than when the hit event
            // arrives. It plays only if no out or foul cleared the stored result first.
            switch (prevOffensivePlayResult)
            {
                case eOffenseEvent.Single:
                    DebugAudio("OnPlayReset: Previous Play Result : Single");
                    ManagerSingleton<AudioScripts>.Instance.CrowdSingleSound.Play(!_model.IsHomeTeamPitching());
                    break;
                case eOffenseEvent.Double:
                    DebugAudio("OnPlayReset: Previous Play Result : Double");
                    ManagerSingleton<AudioScripts>.Instance.CrowdDoubleSound.Play(!_model.IsHomeTeamPitching());
                    break;
                case eOffenseEvent.Triple:
                    DebugAudio("OnPlayReset: Previous Play Result : Triple");
                    ManagerSingleton<AudioScripts>.Instance.CrowdTripleSound.Play(!_model.IsHomeTeamPitching());
                    break;
            }

            prevOffensivePlayResult = eOffenseEvent.None;
        }

        private void OnRestoreInProgressGame()
        {
            // Runs the end-of-play reset when a saved game is restored: it clears the fell-in-play
            // flag and the pending hit result without touching spikes.
            OnPlayReset(false, false);
        }

        private void OnRunScored(int quantity)
        {
            // A quantity of zero or less produces no reaction.
            if (quantity > 0)
            {
                DebugAudio("Run Scored " + quantity);
                ManagerSingleton<AudioScripts>.Instance.CrowdScoreRunSound.Play(!_model.IsHomeTeamPitching());
                ApplyCrowdSpike(medHighReaction, !_model.IsHomeTeamPitching());
            }
        }
        #endregion

        private void DebugAudio(string log)
        {
            // Logging is controlled per instance by the serialized DebugCrowdAudio flag.
            if (DebugCrowdAudio)
            {
                Debug.Log("AUDIO CROWD : " + log);
            }
        }

    }
}
