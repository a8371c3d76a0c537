using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Computer fielder. Besides the tags and base touches every fielder controller makes, once
    /// he holds the ball in a live play he throws it where the best out is (through the cutoff
    /// man when that is faster), or else ahead of the lead runner to hold him.
    /// </summary>
    public class AiFielderController : BaseFielderController
    {
        public AiFielderController(Fielder fielder) : base(fielder)
        {
        }

        public override void Execute(float deltaTime)
        {
            base.Execute(deltaTime);

            UpdateThrow();
        }

        /// <summary>
        /// True when a runner can be forced out now; that out comes before chasing a runner
        /// caught between bases.
        /// </summary>
        public bool CheckForLeadForcedOutBeforeRundown()
        {
            CreateOutOpportunities();
            return ListOutOpportunities.Exists(o => o.ForceOut && o.OutType != OutOpportunity.eOutType.None);
        }

        private void UpdateThrow()
        {
            BallGameModel model = ManagerSingleton<BallGameModel>.Instance;

            if (!model.FieldingMode || model.IsBallDead || model.IsHalfInningOver() ||
                !Fielder.HasBall || Fielder.IsThrowing || Fielder.IsCurrentActionThrowBall ||
                (Fielder.GetComponent<FielderStateMachine>().GetCurrentState() is FielderStateCatchBall && !Fielder.StateCatchBallStatus.CanChangeAction))
            {
                return;
            }

            if (!Fielder.ThrowingToLocation)
            {
                ChooseThrow(model);
            }

            if (Fielder.ThrowingToLocation)
            {
                model.DispatchThrowBall(Fielder.DefensivePosition, Fielder.Throw.LocationType, Fielder.Throw.Type);
            }
        }

        private void ChooseThrow(BallGameModel model)
        {
            eThrowLocation location = eThrowLocation.ke_None;

            // A relay man throws on to the base chosen when the ball was sent to him.
            if (Fielder.IsCutoff && model.FielderDispatcher.CutoffThrowLocation != eThrowLocation.ke_None)
            {
                location = model.FielderDispatcher.CutoffThrowLocation;
                model.FielderDispatcher.CutoffThrowLocation = eThrowLocation.ke_None;
                model.FielderDispatcher.ThrewToCutoff = false;
            }
            else
            {
                CreateOutOpportunities();
                List<OutOpportunity> outs = ListOutOpportunities.FindAll(o => o.OutType == OutOpportunity.eOutType.ThrowToBase && o.TargetBase != null);
                OutOpportunity ownOut = ListOutOpportunities.Find(o => o.OutType != OutOpportunity.eOutType.None);

                if (outs.Count > 0)
                {
                    outs.Sort(OutOpportunity.CompareRunnerLead);
                    location = GetBestOutOpportunity(outs).TargetBase.Type;
                }
                else if (ownOut != null)
                {
                    // The fielder makes the out himself: he runs to the base, where he touches it or
                    // tags the runner.
                    if (Fielder.CurrentAction == null)
                    {
                        model.DispatchRunDownDefendBase(Fielder.DefensivePosition, ownOut.TargetBase.BaseType);
                    }
                    return;
                }
                else
                {
                    location = GetHoldingThrowLocation(model);
                }
            }

            if (location == eThrowLocation.ke_None || Fielder.CurrentTouchingBase == location.GetBase())
            {
                return;
            }

            CheckWasFieldersChoice(ListOutOpportunities, location.GetBase());

            eThrowType throwType = eThrowType.OutAttempt;
            if (Fielder.IsOutfielder() && model.GetCutoffFielder() != null && GetFasterToCutoff(Fielder, location, throwType))
            {
                model.FielderDispatcher.CutoffThrowLocation = location;
                model.FielderDispatcher.ThrewToCutoff = true;
                location = eThrowLocation.ke_Cutoff;
            }
            else
            {
                model.FielderDispatcher.ThrewToCutoff = false;
            }

            Fielder.Throw.Set(throwType, location);
        }

        /// <summary>
        /// With no out to make, the ball goes to the base the lead runner is heading for.
        /// </summary>
        private static eThrowLocation GetHoldingThrowLocation(BallGameModel model)
        {
            foreach (Runner runner in model.RunnerCollection.ActiveRunners)
            {
                if (runner.TargetBase != null && runner.TargetBase != runner.CurrentBase)
                {
                    return runner.TargetBase.Type;
                }
            }

            return eThrowLocation.ke_None;
        }
    }
}
