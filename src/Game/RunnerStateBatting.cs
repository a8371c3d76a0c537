/*
 * Runs the batter's stance between pitches. In chooses a starting animation from the hold-back,
 * bunting and pitch-in-flight status and subscribes to animator events. Execute checks transitions
 * first and then plays the load-swing animation once per entry. That happens when a load has been
 * signalled, its delay has run out, the pitch has not been caught, and a swing-capable animation
 * is playing. The load signal comes from the pitcher's load-swing animation event, and the
 * subscription is moved to the new pitcher on a substitution. Out removes every handler, including
 * ones that were never added, which C# treats as a no-op.
 */
using UnityEngine;


namespace Game
{
    [RequireComponent(typeof(RunnerStateMachine))]
    public class RunnerStateBatting : RunnerState
    {
        private const float _kBaseDelayBetweenRandomIdleAnim = 7.0f;
        private const float _kRandomIdleAnimDelayVariation = 2.0f;

        /// <summary>
        /// Set from GetNextRandomIdleAnimTime whenever the batter returns to idle.
        /// </summary>
        private float _nextIdleRandomAnimTime = float.MaxValue;
        private const float _kShowBatterTimer = 0.25f;
        private bool _swingLoaded = false;
        private bool _playCheckSwing = false;
        private bool _canLoadSwing = false;
        private float _loadSwingDelay = 0.0f;
        /// <summary>
        /// The fielder whose load-swing event is being listened to. It is replaced in
        /// HandleOnPitcherSubstitution so the handler always follows the current pitcher.
        /// </summary>
        private Fielder _pitcher;


        public override bool In()
        {
            _swingLoaded = false;
            _playCheckSwing = false;
            _canLoadSwing = false;
            _loadSwingDelay = 0.0f;

            _pitcher = ManagerSingleton<BallGameModel>.Instance.FielderCollection.Get(eDefensePosition.ke_Pitcher);
            _pitcher.AnimationEventDispatcher.OnLoadSwingAnimEvent += OnLoadSwing;
            ManagerSingleton<BallGameModel>.Instance.OnPitcherSubstitution += HandleOnPitcherSubstitution;

            this.Runner.SetRunningAnimationSpeed(0.0f);

            // Hold-back waits for the can-check-swing event to play a check swing once. A bunting
            // batter plays the exit-bunt animation and, when it ends, goes to loaded if a pitch is
            // in flight or to idle otherwise. A pitch already in flight loads at once. Any other
            // case settles to idle, through LoadToIdle when the loaded pose is still playing.
            if(Runner.HoldBack)
            {
                _playCheckSwing = true;
                Runner.AnimationEventDispatcher.OnBatterToIdleAnimEvent += OnBatterToIdle;
                Runner.AnimationEventDispatcher.OnCanCheckSwingAnimEvent += OnCanCheckSwing;
            }
            else if(Runner.WasBunting)
            {
                Runner.PlayAnim(OffAnimHelper.AnimType.ExitBunt);

                if(ManagerSingleton<BallGameModel>.Instance.WasBallPitched && !ManagerSingleton<BallGameModel>.Instance.WasPitchCaught)
                {
                    Runner.AnimationEventDispatcher.OnBatterToIdleAnimEvent += OnBatterToLoaded;
                }
                else
                {
                    Runner.AnimationEventDispatcher.OnBatterToIdleAnimEvent += OnBatterToIdle;
                }
            }
            else if(ManagerSingleton<BallGameModel>.Instance.WasBallPitched && !ManagerSingleton<BallGameModel>.Instance.WasPitchCaught)
            {
                OnBatterToLoaded(null);
            }
            else if(Runner.IsAnimStatePlaying(OffAnimHelper.LoadedStateHash))
            {
                Runner.PlayAnim(OffAnimHelper.AnimType.LoadToIdle);
            }
            else
            {
                OnBatterToIdle(null);
            }

            Runner.EnableBaseballBatOnReset = true;
            Runner.EnableBat(true);

            return false;
        }


        public override bool Execute()
        {
            if (GetSM().ExecuteTransitions())
            {
                return true;
            }

            // The countdown only runs after a load has been signalled. The delay is in
            // state-machine time, not Unity frame time.
            if(_canLoadSwing && _loadSwingDelay > 0)
            {
                _loadSwingDelay -= GetSM().DeltaTime;
            }

            if (ShouldPlayLoadSwing())
            {
                _swingLoaded = true;
                Runner.PlayAnim(OffAnimHelper.AnimType.LoadSwing);
            }

            return base.Execute();
        }
               

        public override void Out()
        {
           	Runner.AnimationEventDispatcher.OnBatterToIdleAnimEvent -= OnBatterToIdle;
            Runner.AnimationEventDispatcher.OnBatterToIdleAnimEvent -= OnBatterToLoaded;
			Runner.AnimationEventDispatcher.OnCanCheckSwingAnimEvent -= OnCanCheckSwing;
            _pitcher.AnimationEventDispatcher.OnLoadSwingAnimEvent -= OnLoadSwing;
   			ManagerSingleton<BallGameModel>.Instance.OnPitcherSubstitution -= HandleOnPitcherSubstitution;
            Runner.Mecanim.ResetTrigger(OffAnimHelper.IsLoadSwingHash);
        }

		private void HandleOnPitcherSubstitution (bool forced)
		{
			// The handler is removed from the old pitcher before the new pitcher is fetched, so
			// the replaced fielder no longer triggers swing loads.
			_pitcher.AnimationEventDispatcher.OnLoadSwingAnimEvent -= OnLoadSwing;
			_pitcher = ManagerSingleton<BallGameModel>.Instance.FielderCollection.Get(eDefensePosition.ke_Pitcher);
			_pitcher.AnimationEventDispatcher.OnLoadSwingAnimEvent += OnLoadSwing;
		}

        private bool ShouldPlayLoadSwing()
        {
            // Once the ball is pitched and a swing-capable animation is playing, any remaining
            // delay is skipped. For example, with a BatterLoadSwingDelay of 0.3 the batter could
            // still load on this frame.
            if(ManagerSingleton<BallGameModel>.Instance.WasBallPitched && Runner.IsAnimPlaying(OffAnimHelper.CanSwingTagHash))
            {
                _canLoadSwing = true;
                _loadSwingDelay = 0.0f;
            }

            // The !_swingLoaded guard limits the load-swing animation to one play per entry into
            // the state, because In resets the flag.
            bool load = !_swingLoaded && _canLoadSwing && _loadSwingDelay <= 0.0f && !ManagerSingleton<BallGameModel>.Instance.WasPitchCaught && Runner.IsAnimPlaying(OffAnimHelper.CanSwingTagHash);
            
            return load;
        }

        private void OnBatterToLoaded(AnimationEvent animationEvent)
        {
            Runner.PlayAnim(OffAnimHelper.AnimType.LoadSwingState);
        }

        private void OnBatterToIdle(AnimationEvent animationEvent)
        {
            _nextIdleRandomAnimTime = GetNextRandomIdleAnimTime();
            Runner.OnBatterToIdle(false);
        }

        private void OnCanCheckSwing(AnimationEvent animationEvent)
        {
            if(_playCheckSwing)
            {                
                _playCheckSwing = false;                
                AnimData anim = OffAnimHelper.GetCheckSwingData(Runner.PlayerData.BattingHeight);

                Runner.PlayAnim(anim);
            }
        }

        /// <summary>
        /// The pitcher's load-swing event arms the batter's load and starts the configured delay
        /// before it can play.
        /// </summary>
        private void OnLoadSwing(AnimationEvent animationEvent)
        {
            _canLoadSwing = true;
            _loadSwingDelay = ManagerSingleton<BallGameModel>.Instance.RunningConstants.BatterLoadSwingDelay;
            FacialAnimHelper.UpdateFacialMood(FacialAnimHelper.AnimType.Concentrated, Runner);
        }

        private float GetNextRandomIdleAnimTime()
        {
            // The result falls between 5 and 9 seconds after the current play time. For example,
            // at play time 100 it returns a value from 105 to 109.
            return ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime + _kBaseDelayBetweenRandomIdleAnim + Random.Range(-_kRandomIdleAnimDelayVariation, _kRandomIdleAnimDelayVariation);
        }
    }
}
