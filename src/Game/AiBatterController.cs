using UnityEngine;

namespace Game
{
    /// <summary>
    /// Computer batter: its BatterStrategy moves him in the box and decides, once the ball is
    /// pitched, whether to swing, bunt or let the pitch pass; the swing starts from idle while the
    /// animator's state carries the can-swing tag and returns to idle once it is over.
    /// </summary>
    public class AiBatterController : BatterController
    {
        private BatterStrategy _strategy;

        public AiBatterController(Runner runner)
            : base(runner)
        {
            _strategy = new BatterStrategy(runner);
        }

        public override void Dispose()
        {
            _strategy.Dispose();
            base.Dispose();
        }

        /// <summary>Before each pitch the strategy draws its offsets and timing again.</summary>
        public override void Reset()
        {
            base.Reset();
            if (_strategy != null)
            {
                _strategy.Reset();
            }
        }

        public override void Execute(float deltaTime)
        {
            base.Execute(deltaTime);

            // The strategy measures everything against the pitch, so it runs once the ball is pitched.
            if (ManagerSingleton<BallGameModel>.Instance.WasBallPitched)
            {
                _strategy.Update(deltaTime);
            }
            BattingInput = _strategy.BattingInput;
            Displacement = _strategy.BatterDisplacement;

            if (Batter.BattingState == BattingState.Idle
                && Batter.Mecanim.GetCurrentAnimatorStateInfo(0).tagHash == OffAnimHelper.CanSwingTagHash)
            {
                Batter.HoldBack = false;
                if (_strategy.SwingDecision == BatterStrategy.eSwingDecision.Swing)
                {
                    SetState(BattingState.Swinging);
                }
                else if (_strategy.SwingDecision == BatterStrategy.eSwingDecision.Bunt)
                {
                    SetState(BattingState.Bunting);
                }
            }
            else if (IsReadyForTransition())
            {
                SetState(BattingState.Idle);
            }

            if (Batter.CurrentAction != null)
            {
                Batter.CurrentAction.ExecuteAI(deltaTime);
            }
        }
    }
}
