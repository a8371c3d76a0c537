using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Base runner driven by the player: the steal, advance and return presses are queued and
    /// carried out in order as soon as each can be. An advance pressed while running on to a
    /// base waits until he stands on it.
    /// </summary>
    public class UserRunnerController : BaseRunnerController
    {
        private enum eCommand
        {
            Steal,
            AdvanceBase,
            ReturnToBase
        }

        private readonly Queue<eCommand> _commands = new Queue<eCommand>();

        public UserRunnerController(Runner runner) : base(runner)
        {
        }

        public override bool HasAdvanceBaseCommand
        {
            get { return _commands.Contains(eCommand.AdvanceBase); }
        }

        public void AddStealCommand()
        {
            _commands.Enqueue(eCommand.Steal);
        }

        public void AddAdvanceBaseCommand()
        {
            _commands.Enqueue(eCommand.AdvanceBase);
        }

        public void AddReturnToBaseCommand()
        {
            _commands.Enqueue(eCommand.ReturnToBase);
        }

        public void ClearInputQueue()
        {
            _commands.Clear();
        }

        public override void Dispose()
        {
            _commands.Clear();
            base.Dispose();
        }

        public override void Update(float deltaTime)
        {
            if (_commands.Count > 0 && TryExecute(_commands.Peek()))
            {
                _commands.Dequeue();
            }
        }

        /// <summary>
        /// The batter-runner takes the extra base only when the player has asked to advance.
        /// </summary>
        public override bool CanTakeDouble()
        {
            return HasAdvanceBaseCommand;
        }

        /// <summary>
        /// Carries the command out; false keeps it queued for a later update.
        /// </summary>
        private bool TryExecute(eCommand command)
        {
            BallGameModel model = ManagerSingleton<BallGameModel>.Instance;

            switch (command)
            {
                case eCommand.Steal:
                    if (!Runner.IsStealing && !Runner.IsRunning && Runner.NextBase != null)
                    {
                        model.DispatchRunToNextBase(Runner, true, true, false);
                    }
                    return true;

                case eCommand.AdvanceBase:
                    if (Runner.NextBase == null)
                    {
                        return true;
                    }

                    bool headingBack = Runner.TargetBase != null && Runner.TargetBase == Runner.CurrentBase;
                    if (Runner.IsTouchingCurrentBase || headingBack || Runner.TargetBase == null)
                    {
                        model.DispatchRunToNextBase(Runner, true, false, false);
                        return true;
                    }

                    return false;

                case eCommand.ReturnToBase:
                    if (Runner.CurrentBase != null && Runner.TargetBase != null && Runner.TargetBase != Runner.CurrentBase)
                    {
                        model.DispatchReturnToPreviousBase(Runner, Runner.CurrentBase.Type, true);
                    }
                    return true;
            }

            return true;
        }
    }
}
