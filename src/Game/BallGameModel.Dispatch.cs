/*
 * Turns gameplay happenings (pitches, batted balls, catches, failed catches, steals, rundowns,
 * runs, outs and forfeits) into state changes on the ball game model, then raises the matching
 * On... event for listening systems. Some of these steps are also sent to remote peers by RPC. A
 * batted ball runs through a coroutine that checks for a no-doubter home run, picks the best
 * catcher over two frames, sets up extreme-foul timers and then dispatches runners and fielding
 * modes. Pitch calls pass through OnReadyToCallPitch and DispatchPitchResult. GetGameOverType is
 * checked after runs, forfeits and home-run cutscenes to decide between ending the play and ending
 * the game.
 */
using GameFramework.debug;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public partial class BallGameModel : ManagerSingleton<BallGameModel>, IStateSyncedObject
    {
        #region Public Methods

        /// <summary>
        /// Coroutine for a batted ball. It yields twice, so it only does its full work when it is
        /// stepped frame by frame, for example by StartCoroutine; calling it without iterating does
        /// nothing.
        /// </summary>
        public IEnumerator DispatchBallHitCoroutine(eHitType hitType)
        {
            HitType = hitType;

            if(Baseball.IsHomeRun)
            {
                var crossFencePosition = Baseball.Trajectory.GetPosition(Baseball.Trajectory.FirstFenceTime);
                // Lowers the fence-crossing point by the no-doubter margin, clamped between 0 and
                // its own height. A crossing at y = 12 with a threshold of 4 gives 8, and a
                // crossing at y = 3 gives 0.
                crossFencePosition.y = Mathf.Clamp(crossFencePosition.y - _noDoubterCameraConstants.NoDoubterThreshold, 0, crossFencePosition.y);
                // The ray starts at home plate, and its direction is the normalized lowered
                // crossing point.
                var noDoubterClearanceRay = new Ray(SimMathConstants.HomePlatePosition, crossFencePosition.normalized);
                RaycastHit pointRayHitFence;
                // Casts up to 300 units and tests only the Fence layer. No hit means the lowered
                // line still clears every fence, so the ball counts as a no-doubter.
                var enoughClearance = !Physics.Raycast(noDoubterClearanceRay, out pointRayHitFence, 300, 1 << LayerMask.NameToLayer("Fence"));
                if (enoughClearance)
                {
                    // Both side cameras are turned off before the switch to the NoDoubter camera
                    // mode.
                    ManagerSingleton<CameraManager>.Instance.SetSideCameraActive(eThrowLocation.ke_FirstBase, false);
                    ManagerSingleton<CameraManager>.Instance.SetSideCameraActive(eThrowLocation.ke_ThirdBase, false);
                    ManagerSingleton<CameraManager>.Instance.ChangeMode(CameraMode.NoDoubter);
                    // This flag later stops the coroutine before any runner or fielder dispatch.
                    _isNoDoubter = true;

                    // Only the first runner flagged as the batter gets the surprised face, then
                    // the loop exits.
                    foreach (Runner runner in RunnerCollection)
                    {
                        if (runner.IsBatter)
                        {
                            FacialAnimHelper.UpdateFacialMood(FacialAnimHelper.AnimType.Suprised, runner);
                            break;
                        }
                    }
                }
            }


            if (Baseball.FoulTrigger == eFoulTrigger.None) // If the true trigger was an extreme foul, don't change the play result.
            {
                CurrentAtBat.ApplyPlayResult(PlayResult.BallInPlay);
            }

            // Reset before catch computation so that a bounce from an earlier play does not carry
            // into this one.
            HasBallTouchedGround = false;
            yield return null; // we skip a frame because the CatchCalculator uses the current play time but before sim manager updated.
            // The first pass scores every fielder and keeps the best candidate in
            // FirstPassBestCatcher.
            CatchCalculator.ComputeDistanceCatches(FielderCollection, Baseball, eFielderDispatchType.Hit);
            FirstPassBestCatcher = CatchCalculator.SelectBestFielderCatch(FielderCollection);
            yield return null; // we skip a frame because the CatchCalculator uses the current play time but before sim manager updated.
            // The second pass, one frame later, recomputes the catch only for the fielder picked
            // in the first pass. The result then becomes BestCatcher.
            CatchCalculator.ComputeDistanceCatches(FirstPassBestCatcher, Baseball, eFielderDispatchType.Hit);
            BestCatcher = FirstPassBestCatcher;
            FirstPassBestCatcher = null; // release the referenced fielder.
            #region Extreme Foul Test

            // The timers run in this order: a reset delay with no action, then the foul text and
            // the record of the foul ball, then the dead-ball dispatch. The detector receives all
            // three and decides from the ball whether the play is an extreme foul.
            var actionTimers = new List<ActionTimer>();
            actionTimers.Add(new ActionTimer(_extremeFoulDelays.ResetPlayDelay, null));
            actionTimers.Add(new ActionTimer(_extremeFoulDelays.FoulTextDelay, () =>
            {
                RecordFoulBall();
                DisplayFoulText();
            }));
            actionTimers.Add(new ActionTimer(_extremeFoulDelays.RunAfterFoulDelay, () => DispatchBallDead(eDeadBallType.Foul)));
            _extremeFoulDetector.CheckForExtremeFoulAndSetFlags(Baseball,actionTimers);

            #endregion

            // With no best catcher, no fielder gets focus, no landing side is set and OnBallHit is
            // not raised.
            if (BestCatcher != null)
            {
                FielderDispatcher.SetFocussedFielder(BestCatcher);
                PlayLocation = BestCatcher.DefensivePosition;
                BestCatcherPosition = BestCatcher.DefensivePosition;
                Baseball.DetectPossibleFoulTip(BestCatcher);
                // Landing side is the sign of the dot product between the strike zone's right
                // vector and the direction to the landing point, both flattened to XZ. With right
                // (1,0) and a landing point (30,100), the direction is about (0.29,0.96), the dot
                // is 0.29 and the side is Right. A dot of exactly 0 gives Left.
                Vector2 rightVecOfPitchLine = StrikeZoneCollider.transform.right.ToVector2XZ();
                Vector2 ballToHome = Baseball.Trajectory.GetPosition(Baseball.BounceDetector.FellInPlayTime).ToVector2XZ();
                rightVecOfPitchLine.Normalize();
                ballToHome.Normalize();
                float landingSideRaw = Vector2.Dot(rightVecOfPitchLine, ballToHome);
                FieldSide landingSide = landingSideRaw > 0 ? FieldSide.Right : FieldSide.Left;
                Baseball.LandingSide = landingSide;
                OnBallHit(hitType, BestCatcher.Catch, BestCatcher.DefensivePosition);
            }

            // A no-doubter ends here, so runners, fielding control modes and fielding mode are not
            // dispatched for it.
            if(_isNoDoubter)
            {
                yield break;
            }

            RunnerDispatcher.OnBallHit(hitType);
            // Both modes are dispatched on every hit, from the defending user's
            // FieldingControlType. The mode that isn't selected gets false and is switched off.
            DispatchAutomaticFielding(ManagerSingleton<GlobalData>.Instance.Session.FindUser(ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserDefense().Device).Options.FieldingControlType == eFielderControlType.Automatic);
            DispatchAssistedFielding(ManagerSingleton<GlobalData>.Instance.Session.FindUser(ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserDefense().Device).Options.FieldingControlType == eFielderControlType.Assisted);
            // During an extreme foul, fielding mode stays off.
            if (!_extremeFoulDetector.PlayIsExtremeFoul)
            {
                EnableFieldingMode(true, false);
            }
        }


        public void DispatchFielderSwitched(eDefensePosition newFielder, eDefensePosition prevFielder)
        {
            OnFocusedFielderSwitched(newFielder, prevFielder);
        }

        public void DispatchFielderTagBase(Fielder fielder, eThrowLocation tagLocation)
        {
            OnFielderTagBase(fielder, tagLocation);
        }

        public void DispatchFielderIsCutoff(Fielder fielder)
        {
            OnFielderIsCutoff(fielder);
        }

        public void DispatchPitchStarted()
        {
            OnPitchStarted();
        }

        public void DispatchPitch(PitchData pitch)
        {
            // The pitch is stored on the ball before OnPitch so that listeners can read it from
            // Baseball.
            Baseball.PitchData = pitch;
            OnPitch(pitch);
        }

        /// <summary>
        /// Counts an automatic pitch against the defending playing user and marks it on the last
        /// pitch. The forfeit fires only once the count is strictly greater than the limit; with a
        /// limit of 3, the fourth automatic pitch triggers it.
        /// </summary>
        public void OnAutomaticPitch()
        {
            var gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;
            var playingUser = gameSetup.GetPlayingUserDefense();
            gameSetup.IncrementAutomaticPitchOffense(playingUser);
            gameSetup.SetOffenseOnLastPitch(playingUser,true);
            if (gameSetup.GetUserAutomaticPitchNumber(playingUser) > RankConstants.AutomaticPitchLimit)
            {
                // The defense side is passed as the team that forfeits.
                TriggerForfeit((int)GetDefenseSide(), (int)eForfeitType.ExceedAutomaticPitchLimit);
            }
        }

        public void ForceForfeit(eForfeitType forfeitType, bool otherIsWinner = false)
        {
            // In the observer branch, the forfeiting side is the offense unless otherIsWinner is
            // set, in which case it is the defense.
            if (IsNetworkObserver)  // if the game forfeit was caused by the user (e.g. supersteal and reachLimitOfAutomaticPitch
            {
                var teamSideWhoForfeit = otherIsWinner ? GetDefenseSide() : GetOffenseSide();

                // This is a special use of OnGameForfeit previously used for Challenge Mode
                // when an observer (get an invitation) disconnects from the game
                // without clicking the "Leave" button in the precedent screen.
                // Challenge Mode use that event to send a message to the remote
                // controller to say that the game is over due to the disconnection.
                if (eForfeitType.Disconnected == forfeitType)
                {
                    // On a disconnect, the observer raises the local event and also applies the
                    // forfeit locally before broadcasting it.
                    OnGameForfeit();
                    TriggerForfeit((int)teamSideWhoForfeit, (int)forfeitType);
                }
                
                // Every observer forfeit is sent to the other peers, whatever the forfeit type.
                SendRPC("TriggerForfeit", RPCMode.Others, (int)teamSideWhoForfeit, (int)forfeitType);
            }
            else
            {
                // In this branch the side passed on is the one computed as the winner: the defense
                // by default, the offense when otherIsWinner is set.
                var teamSidewhoWin = otherIsWinner ? GetOffenseSide() : GetDefenseSide(); // otherIsWinner the local user will be the winner
                TriggerForfeit((int)teamSidewhoWin, (int)forfeitType);
            }
        }

        /// <summary>
        /// Runs locally and as an RPC target. Team and type are stored first so that
        /// GetGameOverType can see the forfeit. GetGameOverType checks mercy and normal endings
        /// before forfeits, so those take precedence over ForfeitEnding.
        /// </summary>
        [RPC]
        public void TriggerForfeit(int teamSideWhoForfeit, int forfeitType)
        {
            _forfeitTeam = (TeamSide)teamSideWhoForfeit;
            _forfeitType = (eForfeitType)forfeitType;
            // update end type here
            eGameOverType endType = GetGameOverType();
            SetEndGameType((int)endType);

            // A play in progress is ended through EndPlay; otherwise the game is ended straight
            // away.
            if (PlayActive)
            {
                EndPlay();
            }
            else
            {
                EndGame();
            }
        }

        public void DispatchHitByPitch()
        {
            // The ball is made dead first in both cases.
            DispatchBallDead(eDeadBallType.HitByPitch);
            // Is it a strike or HBP
            PlayResult pitchResult;
            // A swing turns the pitch into a strike through DispatchPitchResult, which also
            // updates the count and can record a strikeout. Otherwise the hit by pitch is applied
            // directly and raised as an offense event.
            if(CurrentBatter.Swung)
            {
                // It is a strike
                pitchResult = PlayResult.Strike;
                DispatchPitchResult(pitchResult);
            }
            else
            {
                // It is a HIT by pitch
                pitchResult = PlayResult.HitByPitch;
                CurrentAtBat.ApplyPlayResult(pitchResult);
                DispatchOffenseEvent(eOffenseEvent.HitByPitch);
            }
        }

        /// <summary>
        /// Maps the base the batter reached to a hit type. Any other base type still dispatches an
        /// event, with None.
        /// </summary>
        public void DispatchBatterReachedNewBase(eBaseType baseType)
        {
            eOffenseEvent offenseEvent;
            switch (baseType)
            {
                case eBaseType.ke_FirstBase:
                    offenseEvent = eOffenseEvent.Single;
                    break;
                case eBaseType.ke_SecondBase:
                    offenseEvent = eOffenseEvent.Double;
                    break;
                case eBaseType.ke_ThirdBase:
                    offenseEvent = eOffenseEvent.Triple;
                    break;
                case eBaseType.ke_HomePlate:
                    offenseEvent = eOffenseEvent.HomeRun;
                    break;
                default:
                    offenseEvent = eOffenseEvent.None;
                    break;
            }
            
            DispatchOffenseEvent(offenseEvent);
        }

        public void DispatchHomeRun()
        {
            DispatchBallDead(eDeadBallType.HomeRun);
            DispatchOffenseEvent(eOffenseEvent.HomeRun);
        }

        public void HomeRunCutsceneFinished()
        {
            // If the game isn't over, the play ends and its callback is cleared; otherwise the
            // game ends for good.
            eGameOverType endGameType = GetGameOverType();
            if (endGameType == eGameOverType.GameIsNotOver)
            {
                EndPlayAndClearCallback();
            }
            else
            {
                FinallyEndGame();
            }
        }

        [RPC]
        public void RPC_HomeRunSequenceView_SetDistance(int dist)
        {
            UIScreenFactory.HomeRunSequenceViewInstance.SetDistance(dist);
        }

        [RPC]
        public void RPC_DispatchPlayHomeRunSequence(int runsScored)
        {
            // Stores the remote run total before replaying the sequence, because
            // DispatchPlayHomeRunSequence sends _currentHomeRunTotal.
            _currentHomeRunTotal = runsScored;
            DispatchPlayHomeRunSequence();
        }

        public void DispatchPlayHomeRunSequence()
        {
            // Forwards the run total to the other peers so their sequence uses the same number.
            SendServerToClientRPC("RPC_DispatchPlayHomeRunSequence",RPCMode.Others, _currentHomeRunTotal);
            _isHomeRunSequencePlaying = true;
            // Substitutions stay blocked while the home-run sequence plays.
            IsSubstitutionButtonPressAllowed = false;
            // The HUD may not exist; when it does, the score, batter and pitcher panels are
            // hidden.
            if (UIScreenFactory.HUDMenuViewInstance != null)
            {
                UIScreenFactory.HUDMenuViewInstance.PlayScreenAnimation(HUDVariables.eAnimationControllerType.ScorePanel, HUDVariables.eAnimationList.Hidden);
                UIScreenFactory.HUDMenuViewInstance.PlayScreenAnimation(HUDVariables.eAnimationControllerType.CurrentBatterPanel, HUDVariables.eAnimationList.Hidden);
                UIScreenFactory.HUDMenuViewInstance.PlayScreenAnimation(HUDVariables.eAnimationControllerType.CurrentPitcherPanel, HUDVariables.eAnimationList.Hidden);
            }

            OnPlayHomeRunSequence();
        }

        public void DispatchGroundRuleDouble()
        {
            DispatchBallDead(eDeadBallType.GroundRuleDouble);
            DispatchOffenseEvent(eOffenseEvent.GroundRuleDouble);
        }

        public void DispatchFoulTip()
        {
            // Cancels any pending foul and clears the at-bat result before counting the strike, so
            // the tip is treated as a strike rather than a foul.
            Baseball.CancelFoulTrigger();
            CurrentAtBat.ClearResult();
            DispatchPitchResult(PlayResult.Strike);
            OnFoulTip();
        }

        public void DispatchBallDead(eDeadBallType deadBallType)
        {
            DeadBallType = deadBallType;

            OnBallDead(DeadBallType);
        }

        public void DispatchInfieldFlyRule()
        {
            // The flag is set before the batter is recorded out.
            InfieldFlyCalled = true;
            RecordOut(CurrentBatter, eOutType.InfieldFlyOut);
            OnInfieldFly();
        }


        public void DispatchIntroStarted()
        {
            OnIntroStarted();
        }

        public void DispatchOutroStarted()
        {
            OnOutroStarted();
        }

        public void DispatchOutroDone()
        {
            OnOutroDone();
        }

        [RPC]
        public void DispatchBetweenHalfInningStarted()
        {
            // Reset before the event so that listeners can wait for the scoreboard transition to
            // finish.
            ScoreboardTransitionOutComplete = false;
            // Also sent to the other peers, since this method is an RPC target as well.
            SendServerToClientRPC("DispatchBetweenHalfInningStarted", RPCMode.Others);
            
            OnBetweenHalfInningStarted();
            ManagerSingleton<CameraManager>.Instance.StopFollowing();
        }

        public void DispatchOnAiPitcherSelect(PlayerData playerToUse)
        {
            OnAiPitcherSelect(playerToUse);
        }

        public void DispatchOnForceAIPitcherSelect()
        {
            OnForceAIPitcherSelect();
        }

        public void DispatchOnAiBatterSelect(PlayerData playerToUse)
        {
            OnAiBatterSelect(playerToUse);
        }

        public void DispatchAiBatterReadyToListen()
        {
            OnAiBatterReadyToListen();
        }

        public void DispatchPitchCaught(Fielder ballCatcher, float catchTime)
        {
            // This flag gates OnReadyToCallPitch; without it no ball or strike is called.
            WasPitchCaught = true;
            if (ManagerSingleton<BallGameModel>.Instance.FieldingMode)
            {
                // In fielding mode, home plate gets covered once the pitch is caught.
                FielderDispatcher.CoverBase(eBaseType.ke_HomePlate);
            }

            // In batting practice with no batter, the pitch is called at once.
            if (ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPractice && CurrentBatter == null)
            {
                OnReadyToCallPitch();
            }
            else
            {
                // The pitch is called now if the batter already swung or is not mid-swing. A swing
                // still in progress gets its call later through OnBatterSwung or
                // OnBatterCheckedSwing.
                if (CurrentBatter.Swung || CurrentBatter.BattingState != BattingState.Swinging)
                {
                    OnReadyToCallPitch();
                }
            }
            if (StealAttemptOngoing)
            {
                // During a steal, fielding mode is turned on at once, unless the at-bat already
                // ended in a walk or a hit by pitch.
                bool noPunishPlayResult = CurrentAtBat.Result == AtBat.AtBatResult.Walk || CurrentAtBat.Result == AtBat.AtBatResult.HitByPitch;

                if (!noPunishPlayResult)
                {
                    EnableFieldingMode(true, true);
                }
            }
            
            OnPitchCaught();
        }

        public void OnReadyToCallPitch()
        {
            // Does nothing until the pitch has been caught.
            if (WasPitchCaught)
            {
                PlayResult pitchResult;

                if (ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPractice && CurrentBatter == null)
                {
                    pitchResult = PlayResult.Strike;
                }
                else
                {
                    // A swing, a pass through the strike zone or AlwaysThrowStrikes gives a
                    // strike; anything else is a ball.
                    if (CurrentBatter.Swung || Baseball.EnteredStrikeZone || AlwaysThrowStrikes)
                    {
                        pitchResult = PlayResult.Strike;
                    }
                    else
                    {
                        pitchResult = PlayResult.Ball;
                    }
                }
              
                DispatchPitchResult(pitchResult);
            }
        }

        public void OnBatterSwung()
        {
            OnReadyToCallPitch();
        }

        public void OnBatterCheckedSwing()
        {
            OnReadyToCallPitch();
        }

        public void DispatchBallCaught(Fielder ballCatcher, float catchTime)
        {
            // A catch ends any pickoff in progress.
            if (PickOff)
            {
                PickOff = false;
            }
            // Foul tips are checked only for batted balls, not for throws.
            if (Baseball.IsHit)
            {
                Baseball.DetectFoulTip(ballCatcher);
            }
            PlayLocation = ballCatcher.DefensivePosition;
            if(Baseball.FoulTrigger == eFoulTrigger.LandedFoulEndInFair)
            {
                // If the ball was caught while the trigger was pending the ball should be caught.
                if(catchTime >= Baseball.FoulIntersectionTime)
                {
                    Baseball.CancelFoulTrigger();
                }
            }
            IsPauseButtonPressAllowed = false;

            // Foul-trigger handling runs before Baseball.Catch, using the ball's state from before
            // the catch.
            OnBallTouched(true);
            Baseball.Catch(ballCatcher, catchTime);
            FielderDispatcher.OnBallCaught(ballCatcher, ballCatcher.Catch);
            OnBallCaught(ballCatcher, new CatchInfo(ballCatcher.Catch));
            // Assisted fielding is switched off once a fielder holds the ball.
            DispatchAssistedFielding(false);
        }

        public void DispatchCatchEnded(Fielder ballCatcher)
        {
            OnBallCatchEnded(ballCatcher);
        }

        public void DispatchForceAIControll(RBIAgent agent)
        {
            OnForceAIControll(agent);
        }

        public void DispatchReleaseAIControll(RBIAgent agent)
        {
            OnReleaseAIControll(agent);
        }

        public void DispatchAssistedFielding(bool assistedFielding)
        {
            OnSetAssistedFielding(assistedFielding);
        }

        public void DispatchAutomaticFielding(bool automaticFielding)
        {
            OnSetAutomaticFielding(automaticFielding);
        }

        public void DispatchThrownBallMissedTarget()
        {
            // A missed throw aimed at a base or location starts a new search for a catcher among
            // all fielders, as a bad throw.
            if (Baseball.ThrowTargetType != Baseball.eThrowTargetType.Fielder)
            {
                // The ball's velocity at the current play time is sent both to local listeners and
                // to remote peers as the overthrow impact.
                var actualImpactVelocity = Baseball.Trajectory.GetTangentialVelocity(ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime);

                CatchCalculator.ComputeDistanceCatches(FielderCollection, Baseball, eFielderDispatchType.BadThrow);
                BestCatcher = CatchCalculator.SelectBestFielderCatch(FielderCollection);
                if (BestCatcher != null)
                {
                    FielderDispatcher.SetFocussedFielder(BestCatcher);
                    PlayLocation = BestCatcher.DefensivePosition;
                    BestCatcherPosition = BestCatcher.DefensivePosition;
                }
                OnOverthrow(_throwTargetLocation, actualImpactVelocity);
                SendServerToClientRPC("RPC_BallGameModel_DispatchOverthrow", RPCMode.Others, (int)_throwTargetLocation, actualImpactVelocity);

            }
            else
            {
                // A missed throw aimed at a fielder only logs a warning and raises the generic
                // missed-target event.
                Debug.LogWarning("OnThrownBallMissedTarget, this should never happens");
                OnThrownBallMissedTarget();
            }
        }

        public void DispatchTriggerAutosave(Action callback = null, bool isValid = true)
        {
            // Passes along whether a game is in progress, so the listener can decide what to save.
            OnAutosaveTriggered(_gameInProgress, callback, isValid);
        }

        [RPC]
        public void RPC_BallGameModel_DispatchOverthrow(int targetLocation, Vector3 velocity)
        {
            // RPC receiver; it raises the overthrow event locally without recomputing catchers.
            OnOverthrow((eThrowLocation)targetLocation, velocity);
        }

        /// <summary>
        /// Marks the ball as touched. If a foul is pending and the ball isn't foul yet, the foul is
        /// cancelled and the play goes back to ball in play. That happens for a clean catch with no
        /// foul tip possible, or whenever the trigger is a crossing of the first- or third-base
        /// line, caught or not.
        /// </summary>
        private void OnBallTouched(bool caught)
        {
            WasBallTouchedByFielder = true;
            if (Baseball.FoulTrigger != eFoulTrigger.None && !IsBallFoul)
            {
                if ((caught && !Baseball.IsFoulTipPossible) || ( Baseball.FoulTrigger == eFoulTrigger.CrossFirstBaseLine
                                                                 || Baseball.FoulTrigger == eFoulTrigger.CrossThirdBaseLine ))
                {
                    Baseball.CancelFoulTrigger();
                    CurrentAtBat.ApplyPlayResult(PlayResult.BallInPlay);
                }
            }
        }

        #endregion

        //---------------------------------------------------------------------------//

        #region Private Methods

        private void OnCameraModeChanged(CameraMode Mode)
        {
            // The pitcher's mound is shown only in the Bat and NoDoubter camera modes and hidden
            // in every other mode.
            if (pitchersMound != null)
            {
                if (Mode == CameraMode.Bat || Mode == CameraMode.NoDoubter)
                {
                    pitchersMound.SetActive(true);
                }
                else
                {
                    pitchersMound.SetActive(false);
                }
            }
        }

        #endregion

        //---------------------------------------------------------------------------//

        #region Public Methods

        public void DispatchCatchFailed(Fielder failedFielder, bool ballTouched, bool isError)
        {
            if (ballTouched)
            {
                // Called with caught = false, so a pending foul is cancelled here only for the
                // base-line crossing triggers.
                OnBallTouched(false);
                // The ball was touched but the catch was failed.
                // The ball will probably bounce off the Fielder so
                // we reflect the ball properly with this call.
                Baseball.OnDropped(failedFielder);
            }
            // The baseball will fall so the fielder does not have it anymore.
            
            if(isError)
            {
                // The error is charged to the failed fielder's lineup entry before the event is
                // raised.
                _officialScorer.RecordError(failedFielder.LineupEntry);
            }

            OnCatchFailed(isError, failedFielder);

            // After an error, only the fielder who made it waits PostErrorTime before reacting;
            // every other fielder gets a zero delay. Without an error, all delays are zero.
            foreach (var fielder in FielderCollection)
            {
                if (isError)
                {
                    // Give other Fielders a chance to react to the batted ball.
                    // Only the fielder who made the error will be delayed.
                    if (fielder.DefensivePosition != failedFielder.DefensivePosition)
                    {
                        fielder.FielderReactionDelay = 0;
                    }
                    else
                    {
                        fielder.FielderReactionDelay = FielderConstants.PostErrorTime;
                    }

                }
                else
                {
                    fielder.FielderReactionDelay = 0;
                }
            }
            // Catches are recomputed for all fielders as a failed catch, then the fielder who
            // failed is still marked as best catcher.
            CatchCalculator.ComputeDistanceCatches(FielderCollection, Baseball, eFielderDispatchType.FailedCatch);
            failedFielder.FielderRole.SetAsBestCatcher(true);
        }

        public void DispatchBasesBallArrivalTimes()
        {
            OnBasesBallArrivelTimes();
        }

        public void DispatchRunToNextBase(Runner runner, bool InputDriven, bool steal, bool veer)
        {
            // The run event is raised first; for a steal, a steal attempt on the runner's next
            // base follows.
            OnRunToNextBase(runner, InputDriven, steal, veer);
            if (steal)
            {
                OnStealAttempt(runner.NextBase.BaseType, runner);
            }
        }

        /// <summary>
        /// Clears both covering fielders on every base before the rundown-ended event, so the next
        /// rundown starts with no assignments.
        /// </summary>
        public void DispatchRunDownEnded(Runner runner)
        {
            foreach (Base b in Bases)   // So we don't double clear everytime we dispatch
            {
                b.FirstCoveringFielder = null;
                b.SecondCoveringFielder = null;
            }
            OnRunDownEnded(runner);
        }
        public void DispatchRunDownStarted(eBaseType firstBase, eBaseType nextBase, Runner runner)
        {
            // The same clearing is done at the start of a rundown.
            foreach (Base b in Bases)   // So we don't double clear everytime we dispatch
            {
                b.FirstCoveringFielder = null;
                b.SecondCoveringFielder = null;
            }
            OnRunDownStarted(firstBase, nextBase, runner);
        }

        public void DispatchRunDownThrowPointReached(eBaseType fromBase, eBaseType targetBase)
        {
            OnRunDownThrowPointReached(fromBase, targetBase);
        }
        

        public void DispatchReturnToPreviousBase(Runner runner, eThrowLocation location, bool InputDriven)
        {
            OnReturnToPreviousBase(runner, location, InputDriven);
        }

        public void DispatchRunDownDefendBase(eDefensePosition fielder, eBaseType baseType)
        {
            OnDefendBase(fielder, baseType);
        }

        public void DispatchRunScored( List<RunInfo> runsInfo )
        { 
            // The runs go to the scorer first. Their count is then kept for the home-run sequence
            // RPC and raised as the run event.
            _officialScorer.ScoreRuns(runsInfo);
            _currentHomeRunTotal = runsInfo.Count;

            OnRunScored(runsInfo.Count);

            // If these runs end the game, for example a walk-off in the last inning, the play is
            // ended.
            eGameOverType endGameType = GetGameOverType();
            if (endGameType != eGameOverType.GameIsNotOver)
            {
                EndPlay();
            }
        }
        #endregion

        //---------------------------------------------------------------------------//

        #region Private Methods
        private void DispatchPitchResult(PlayResult pitchResult)
        {
            // Applies the result to the at-bat, then reports a count change: Ball for a ball,
            // Strike for any other result, never a foul.
            CurrentAtBat.ApplyPlayResult(pitchResult);

            DispatchStrikeCountChanged((pitchResult == PlayResult.Ball ? eStrikeCountChange.Ball : eStrikeCountChange.Strike), false, Baseball.PitchData);

            // When the at-bat is complete, a strikeout records an out on the batter and a walk
            // raises an offense event. Any other complete result adds nothing here.
            if (CurrentAtBat.IsAtBatComplete())
            {
                if (CurrentAtBat.Result == AtBat.AtBatResult.StrikeOut)
                {
                    RecordOut(CurrentBatter, eOutType.StrikeOut);
                }
                else if(CurrentAtBat.Result == AtBat.AtBatResult.Walk)
                {
                    DispatchOffenseEvent(eOffenseEvent.Walk);
                }
            }

            OnPitchResult(pitchResult);
        }

        #endregion

        //---------------------------------------------------------------------------//

        #region Public Methods

        public float GetTimeForBallToArriveAtBase(eBaseType targetBase, float catchTimeOverride = -1)
        {
            // Starts from BestCatcher, or from the fielder at BestCatcherPosition when it is null.
            // Any fielder on a Support or CatchBall action with an earlier catch time then
            // replaces it.
            Fielder catcher = BestCatcher;
            if (catcher == null)
            {
                catcher = FielderCollection.Find(f => { return f.DefensivePosition == BestCatcherPosition; });
            }
            float catchTime = catcher.Catch.CatchTime;
            foreach (Fielder f in FielderCollection)
            {
                if (f.CurrentAction != null)
                {
                    if (f.CurrentAction.ActionType == eActionType.Support || f.CurrentAction.ActionType == eActionType.CatchBall)
                    {
                        if (f.Catch != null && f.Catch.CatchTime < catchTime)
                        {
                            catchTime = f.Catch.CatchTime;
                            catcher = f;
                        }
                    }
                }
            }
            // Bases are indexed by the integer value of the base enum.
            Base targetBaseObject = Bases[(int)targetBase];
            // The throw is measured between points at reception height at both ends.
            float throwReceptionHeight = FielderConstants.ThrowReceptionHeight;
            float endTime = 0;
            if(catcher != null)
            {
                if (Baseball.Trajectory != null)
                {
                    // A catchTimeOverride of -1 means "use the catcher's own catch time".
                    endTime = catchTimeOverride == -1 ? catcher.Catch.CatchTime : catchTimeOverride;
                    // Unity's Vector3 comparison is approximate. When the catch happens at the
                    // target base, no throw is added and the result is just the catch time.
                    if (catcher.Catch.CatchPosition != targetBaseObject.GetPosition())  // Is the target base where the ball was catched? (No throw)
                    {
                        float throwTime = GetThrowTimeToLocation(
                                                                catcher.GetCurrentThrowSpeed(eThrowType.OutAttempt),
                                                                catcher.Catch.CatchPosition.WithY(throwReceptionHeight),
                                                                targetBaseObject.GetPosition().WithY(throwReceptionHeight));
                        // Adds the returned throw time less the current play time. With a catch at
                        // 2.0, a returned 3.5 and a current time of 1.5, the result is 2.0 + 2.0 =
                        // 4.0.
                        endTime += throwTime - ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;
                    }
                }
                else
                {
                    // Without a trajectory, the time is the throw from the ball's current owner
                    // straight to the base.
                    endTime = GetThrowTimeToLocation(
                                            catcher.GetCurrentThrowSpeed(eThrowType.OutAttempt),
                                            targetBaseObject.GetPosition().WithY(throwReceptionHeight)
                                            );
                }
            }
            
            return endTime;
        }

        /// <summary>
        /// Throws from the ball owner's position, lifted to reception height.
        /// </summary>
        private float GetThrowTimeToLocation(float throwSpeed, Vector3 target)
        {
            return GetThrowTimeToLocation(throwSpeed, 
                                            Baseball.Owner.GetPosition().WithY(FielderConstants.ThrowReceptionHeight),
                                            target);
        }

        /// <summary>
        /// Solves a launch velocity within MaxThrowingAngle, builds a throwaway trajectory that
        /// starts at the current play time, and returns the end time that Solve writes for the
        /// straight-line distance.
        /// </summary>
        private float GetThrowTimeToLocation(float throwSpeed, Vector3 throwPosition, Vector3 target)
        {
            var launchVelocity = BallisticTrajectory.GetLaunchVelocity(throwPosition,
                                                                    target,
                                                                    throwSpeed,
                                                                    Physics.gravity.y, FielderConstants.MaxThrowingAngle);
            var tempBaseballTrajectory = new BaseballTrajectory(throwPosition, launchVelocity,
                                                            ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime,
                                                            Physics.gravity.y, Baseball.Constants, false, false,
                                                            Baseball.Constants.GetMaxCatchHeight(eCatchZoneType.Normal));

            float endTime = 0;
            tempBaseballTrajectory.Solve(Vector3.Distance(target, throwPosition), out endTime);
            return endTime;
        }

        public void DispatchStealAttempt(eBaseType baseType, Runner runner, bool inputDriven)
        {
            // Sets the flag that DispatchPitchCaught reads to decide on fielding mode.
            StealAttemptOngoing = true;
            // Fielders available for the stolen base are handed out for first, second and third,
            // in that order, from the same list.
            List<Fielder> availableFielders = FielderDispatcher.GetAvailableFieldersForCover(baseType);
            FielderDispatcher.CoverBase(availableFielders, eBaseType.ke_FirstBase);
            FielderDispatcher.CoverBase(availableFielders, eBaseType.ke_SecondBase);
            FielderDispatcher.CoverBase(availableFielders, eBaseType.ke_ThirdBase);
            // Passes steal = true, so DispatchRunToNextBase also raises OnStealAttempt.
            DispatchRunToNextBase(runner, inputDriven, true, false);
        }

        public void EnableFieldingMode(bool enable, bool stealing)
        {
            // Acts only on a real change, so repeated calls and RPC echoes don't raise the event
            // again.
            if (enable != FieldingMode)
            {
                FieldingMode = enable;
                if (enable && stealing)
                {
                    // A delay of 0 is used when fielding starts because of a steal; every other
                    // case uses -1.
                    OnFieldingModeEnabled(FieldingMode, 0f);
                }
                else
                {
                    OnFieldingModeEnabled(FieldingMode, -1f);
                }
                // Remote peers always receive stealing = false.
                SendServerToClientRPC("RPC_EnableFieldingMode", RPCMode.Others, enable, false);
            }
        }

        [RPC]
        private void RPC_EnableFieldingMode(bool enable, bool stealing)
        {
            EnableFieldingMode(enable, stealing);
        }

        public void RecordOut(Runner runner, eOutType outType)
        {
            // In batting practice's default mode, Outs is capped at 2, so a third out brings it
            // back to 2. Any other mode sets Outs to that mode's integer value.
            Outs++;
            if (ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPractice)
            {
                var battingPracticeOutMode = ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticeOutMode;
                switch (battingPracticeOutMode)
                {
                    case eBattingPracticeOutMode.DefaultOutMode:
                    {
                        if (Outs >= 3)
                        {
                            Outs = 2;
                        }
                        break;
                    }
                    default:
                        Outs = (int)ManagerSingleton<GlobalData>.Instance.GameSetup.BattingPracticeOutMode;
                        break;

                }
            }
            // This per-play counter is passed with each out event.
            _currentPlayOutCount += 1;
            OnOut(runner, outType, _currentPlayOutCount);

            // The pitcher's excited face plays only when Outs equals exactly 3.
            if (Outs == 3)
            {
                FacialAnimHelper.UpdateFacialMood(FacialAnimHelper.AnimType.Excited,
                    FielderCollection.Find(f => { return f.DefensivePosition == eDefensePosition.ke_Pitcher; }));
            }
        }

        public void DispatchRunnerTouchedBase(Runner runner, eBaseType baseType)
        {
            OnRunnerTouchedBase(runner, baseType);
        }

        public void SafeRunner(Runner runner, eBaseType baseType)
        {
            OnSafeCall(runner, baseType);
        }

        public void InitNextAtBat()
        {
            // Each new at-bat pairs the current batter and pitcher, then reports a None count
            // change so listeners reset their display.
            CurrentAtBat = new AtBat(GetCurrentBatter(), GetCurrentPitcher());
            DispatchStrikeCountChanged(eStrikeCountChange.None, false, null);
        }

        private void DispatchStrikeCountChanged(eStrikeCountChange change, bool foul, PitchData pitchData)
        {
            // The delegate is invoked directly, so it must be assigned before any count change or
            // the call throws.
            _strikeCountDelegate(change, foul, pitchData);
        }

        public bool IsHalfInningOver()
        {
            // This flag keeps a half inning from ever ending, whatever the outs.
            if(_noEndHalfInnind)
            {
                return false;
            }
            return Outs >= 3;
        }

        public eGameOverType GetGameOverType()
        {
            int homeScore = Score.GetTotalTeamRuns(TeamSide.Home);
            int awayScore = Score.GetTotalTeamRuns(TeamSide.Away);

            // The mercy rule is checked only in the bottom half. Once the half is over, the away
            // team must lead by 10 or more; before that, the home team must. For example, home 12
            // and away 2 mid-bottom gives MercyEnding.
            if (GlobalData.GameSetup.GetMercyRule() && InningSide == InningSide.Bottom)
            {
                if (IsHalfInningOver())
                {
                    if (awayScore >= homeScore + 10)
                    {
                        return eGameOverType.MercyEnding;
                    }
                }
                else
                {
                    if (homeScore >= awayScore + 10)
                    {
                        return eGameOverType.MercyEnding;
                    }
                }
            }

            // Applies from the last scheduled inning on. With 9 innings, Inning 8 gives 9 >= 9.
            if (Inning + 1 >= GlobalData.GameSetup.NbInnings)
            {
                // The home team ends it by leading at any point of the bottom half, by leading
                // once the top half is over, or by trailing when the bottom half is over.
                bool homeLeadAfterNinthBottom = InningSide == InningSide.Bottom && homeScore > awayScore;
                bool homeTeamWinsAfterNinthTopEnd =  InningSide == InningSide.Top && IsHalfInningOver() && homeScore > awayScore;
                bool homeTeamLosesAfterNinthBottom =  InningSide == InningSide.Bottom && IsHalfInningOver() && homeScore < awayScore;

                if (homeLeadAfterNinthBottom || homeTeamWinsAfterNinthTopEnd || homeTeamLosesAfterNinthBottom)
                {
                    return eGameOverType.NormalEnding;
                }

                // In trial mode, a tie at the end of the bottom half also ends the game.
                if(Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode && InningSide == InningSide.Bottom && IsHalfInningOver() && homeScore == awayScore)
                {
                    return eGameOverType.NormalEnding;
                }
            }

            // A forfeit counts only if none of the endings above applied.
            if (_forfeitType != eForfeitType.NotForfeit)
            {
                return eGameOverType.ForfeitEnding;
            }

            return eGameOverType.GameIsNotOver;
        }

        public Fielder GetFielder(eDefensePosition defensePosition)
        {
            // Returns null while the fielder collection is unset.
            return FielderCollection != null ? FielderCollection.Get(defensePosition) : null;
        }
        public Transform GetFielderDefaultPosition(eDefensePosition defensePosition)
        {
            // Default positions are indexed by the integer value of the defense position enum.
            return _defenseDefaultPositions[(int)defensePosition];
        }

        public ThrowLocation GetThrowLocation(eThrowLocation throwLocationType)
        {
            ThrowLocation throwLocation = null;
            switch (throwLocationType)
            {
                // Cutoff and pitchout return null; every other location is the base at that enum's
                // index.
                case eThrowLocation.ke_Cutoff:
            
                    break;
                case eThrowLocation.ke_PitchOut:

                    break;
                default:
                    throwLocation = Bases[(int)throwLocationType];
                    break;
            }
            return throwLocation;
        }

        public void DispatchCutsceneEvent(eCutsceneEvent cutsceneEvent, float delay, bool isGranSlam)
        {
            OnCutsceneEvent(cutsceneEvent, delay, isGranSlam);
        }

        public void FinishedInitializing()
        {
            // Skipped during Destruction. In Outro, fielding mode is left as it is, while the
            // dropped bat is still reset.
            if (State != eBallGameState.Destruction && State != eBallGameState.Destruction)
            {
                SetupNewHalfInning = false;
                if (State != eBallGameState.Outro)
                {
                    EnableFieldingMode(false, false);
                }
                DroppedBat.Reset();
            }
        }

        private void DispatchOffenseEvent(eOffenseEvent offenseEvent)
        {
            // The total is the number of active, batted-in and retired runners, minus one. For
            // example, 2 active, 1 batted in and 0 retired gives 2.
            uint outTotal = (uint)(RunnerCollection.ActiveRunners.Count + RunnerCollection.BattedInRunners.Count + RunnerCollection.RetiredRunners.Count - 1);

            OnOffenseEvent(offenseEvent, CurrentBatter, outTotal);
        }
        #endregion
    }
}
