/*
 * Plays gameplay sound effects for ball events from the shared ball game model. Awake subscribes
 * handlers for catches, hits, pitches and throws, and Dispose removes the same five. Each handler
 * looks up the shared audio scripts manager and plays one matching sound. Hits pass the bat
 * contact speed to the sound, except for bunts.
 */
using System;
using UnityEngine;

namespace Game
{
    public class GameplaySound : MonoBehaviour, IDisposable
    {
        /// <summary>
        /// The model is fetched from the singleton on every access, so Dispose unsubscribes from
        /// whichever instance is current at that time.
        /// </summary>
        private BallGameModel _model { get { return ManagerSingleton<BallGameModel>.Instance; } }

        public GameplaySound()
        {
        }

        /// <summary>
        /// The handlers stay subscribed until Dispose is called, which is the only place they are
        /// removed.
        /// </summary>
        public void Awake()
        {
            _model.OnBallCaught += OnBallCaught;
            _model.OnPitchCaught += OnPitchCaught;
            _model.OnBallHit += OnBallHit;
            _model.AddOnBallPitched(OnBallPitched);
            _model.AddOnBallThrown(OnBallThrown);
        }

        public void Dispose()
        {
            _model.OnBallCaught -= OnBallCaught;
            _model.OnPitchCaught -= OnPitchCaught;
            _model.OnBallHit -= OnBallHit;
            _model.RemoveOnBallPitched(OnBallPitched);
            _model.RemoveOnBallThrown(OnBallThrown);
        }

        private void OnPitchCaught()
        {
            ManagerSingleton<AudioScripts>.Instance.GameplayCatcherCatchSound.Play();
        }

        private void OnBallCaught(Fielder fielder, CatchInfo catchInfo)
        {
            ManagerSingleton<AudioScripts>.Instance.GameplayFielderCatchSound.Play();
        }

        /// <summary>
        /// The catch info and best catcher are not used; only the hit type and bat speed decide the
        /// sound.
        /// </summary>
        private void OnBallHit(eHitType hitType, CatchInfo catchInfo, eDefensePosition bestCatcher)
        {
            switch(hitType)
            {
                case eHitType.Bunt:
                    ManagerSingleton<AudioScripts>.Instance.GameplayBatterBuntSound.Play();
                    break;
                default:
                    // The magnitude of the last bat velocity is the ball's speed off the bat,
                    // passed on to the swing sound.
                    float ballVelocity = _model.Baseball.LastBatVelocity.magnitude;
                    ManagerSingleton<AudioScripts>.Instance.GameplayBatterSwingHitSound.Play(ballVelocity);
                    break;
            }
        }

        private void OnBallPitched()
        {
            ManagerSingleton<AudioScripts>.Instance.GameplayPitcherThrowSound.Play();
        }

        private void OnBallThrown()
        {
            ManagerSingleton<AudioScripts>.Instance.GameplayFielderThrowSound.Play();
        }
    }
}
