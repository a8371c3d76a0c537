/*
 * Runs the pause between half-innings. On entry a delayed callback closes the screen wipe, moves
 * each fielder, runner and umpire 100 units down, switches the camera to the scoreboard, starts
 * the half-inning music, opens the wipe and plays the scoreboard intro animation. That callback
 * also schedules the model's scoreboard transition-out after a further delay. Execute polls the
 * model's ScoreboardTransitionOutComplete flag; once it is set, Execute changes the half-inning
 * and sends BetweenHalfInningCompleted, which the machine turns into a move to Reset. Exit
 * disposes the pending callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class BallGameStateBetweenHalfInning : BallGameState
    {

        /// <summary>
        /// Wait, counted from when the closing wipe finishes, before the model is asked to
        /// transition the scoreboard out.
        /// </summary>
        [SerializeField]
        private float _halfInningDurationDelay = 4.0f;
        /// <summary>
        /// Wait after entering this state before the closing wipe starts.
        /// </summary>
        [SerializeField]
        private float _scoreboardCameraTransitionDelay = 1.0f;
        [SerializeField]
        private float _bladesTransitionDelay = 1.0f;

        private DelayedCallbackMockup _halfInningDoneCallback;
        private DelayedCallbackMockup _scoreboardCameraTransitionCallback;

        
        public BallGameStateBetweenHalfInning()
        {
        }

        public override eBallGameState Type
        {
            get
            {
                return eBallGameState.BetweenHalfInning;
            }
        }

        public override bool In()
        {
            bool returnValue = base.In();

            // Created on every entry, and Out disposes it without a null check, so it is non-null
            // whenever In has run first.
            _scoreboardCameraTransitionCallback = new DelayedCallbackMockup(_scoreboardCameraTransitionDelay, OnScoreboardCameraTransition);

            Model.DispatchBetweenHalfInningStarted();

            return returnValue;
        }

        public override void Out()
        {
            base.Out();
            // This callback exists only after the closing wipe has completed, so leaving the state
            // earlier finds it null.
            if (_halfInningDoneCallback != null)
            {
                _halfInningDoneCallback.Dispose();
                _halfInningDoneCallback = null;
            }
            _scoreboardCameraTransitionCallback.Dispose();
        }


        private List<Fielder> _fielders;
        private List<Umpire> _umpires;
        private List<Runner> _runners;

        public override bool Execute()
        {
            bool returnValue = base.Execute();

            if (Model.ScoreboardTransitionOutComplete)
            {
                // Cleared before acting so the half-inning changes once per completion rather than
                // on every tick while the flag stays set.
                Model.ScoreboardTransitionOutComplete = false;
                OnHalfInningDone();
            }

            return returnValue;
        }

        private void OnHalfInningDone()
        {
            Model.ChangeHalfInning();
            SendEvent(BallGameEventList.eEvents.BetweenHalfInningCompleted);
        }

        private void OnScoreboardCameraTransition()
        {
            Model.TriggerScreenWipeOnClient();
            ManagerSingleton<BallGameModel>.Instance.IsSubstitutionButtonPressAllowed = false;
            ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(0.0f, BladeScreenWipe.eWipeState.Closed, () =>
            {
                //Hide the Fielders, runners, and umpires past in-game HUD (going to the scoreboard)
                ManagerSingleton<BallGameModel>.Instance.FielderCollection.ForEach(x => x.SetPosition(new Vector3(x.GetPosition().x, x.GetPosition().y - 100, x.GetPosition().z)));
                ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ForEach(x => x.SetPosition(new Vector3(x.GetPosition().x, x.GetPosition().y - 100, x.GetPosition().z)));
                ManagerSingleton<BallGameModel>.Instance.UmpireCollection.ForEach(x => x.SetPosition(new Vector3(x.GetPosition().x, x.GetPosition().y - 100, x.GetPosition().z)));

                _halfInningDoneCallback = new DelayedCallbackMockup(_halfInningDurationDelay, Model.TransitionOutScoreboard);
                // Pause stays disallowed from this point; nothing in this state allows it again.
                ManagerSingleton<BallGameModel>.Instance.IsPauseButtonPressAllowed = false;
                ManagerSingleton<CameraManager>.Instance.ChangeMode(CameraMode.Scoreboard, -1);
                ManagerSingleton<AudioScripts>.Instance.MusicHalfInnings.Play();

                ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(0.0f, BladeScreenWipe.eWipeState.Outro, () =>
                {
                    UIScreenFactory.HUDMenuViewInstance.PlayScreenAnimation( HUDVariables.eAnimationControllerType.MidInningScoreboard, HUDVariables.eAnimationList.MidInningScoreboardIntro );
                });
            });
        }
    }
}
