using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Holds the runs that cross the plate until they are sure to count, then reports them to
    /// the model. A third out made as a force out, a strikeout or on the batter-runner wipes out
    /// every run of the play; a third out on a tag only wipes out the runs scored after it. A run
    /// is sure once no third out of that kind can happen in the play any more.
    /// </summary>
    public class RunValidator : System.IDisposable
    {
        private BallGameModel _model;
        private OfficialScorer _officialScorer;
        private readonly List<RunInfo> _pendingRuns = new List<RunInfo>();

        private bool _isThirdOutRecorded;
        private bool _thirdOutCancelsAllRuns;
        private float _thirdOutTime;

        public RunValidator(BallGameModel model, OfficialScorer officialScorer)
        {
            _model = model;
            _officialScorer = officialScorer;

            _model.OnOut += OnOut;
            _model.OnPlayReset += OnPlayReset;
        }

        public void Dispose()
        {
            if (_model != null)
            {
                _model.OnOut -= OnOut;
                _model.OnPlayReset -= OnPlayReset;
            }

            _pendingRuns.Clear();
            _model = null;
            _officialScorer = null;
        }

        public void SubmitRun(Runner runner)
        {
            float now = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;
            LineupCard.PitcherEntry pitcher = runner.ResponsiblePitcher;
            _pendingRuns.Add(new RunInfo(runner, now, pitcher));
        }

        public void Execute()
        {
            if (_pendingRuns.Count == 0)
            {
                return;
            }

            List<RunInfo> validRuns = new List<RunInfo>();

            if (_isThirdOutRecorded)
            {
                if (!_thirdOutCancelsAllRuns)
                {
                    validRuns = _pendingRuns.FindAll(r => r.ScoreTime < _thirdOutTime);
                }
            }
            else if (!CanThirdOutCancelRuns())
            {
                validRuns.AddRange(_pendingRuns);
            }
            else
            {
                return;
            }

            _pendingRuns.Clear();

            if (validRuns.Count > 0)
            {
                _model.DispatchRunScored(validRuns);
            }
        }

        /// <summary>
        /// True while the outs already made plus the runners still open to a force out reach
        /// three.
        /// </summary>
        private bool CanThirdOutCancelRuns()
        {
            int forceOuts = 0;
            foreach (Runner runner in _model.RunnerCollection.ActiveRunners)
            {
                if (runner.IsForceOutPossible)
                {
                    forceOuts++;
                }
            }

            return _model.Outs + forceOuts >= 3;
        }

        private void OnOut(Runner runner, eOutType outType, int playOutCount)
        {
            if (_isThirdOutRecorded || _model.Outs < 3)
            {
                return;
            }

            _isThirdOutRecorded = true;
            _thirdOutTime = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;
            bool batterRunnerOut = runner.IsBatter && runner.CurrentBase != null && runner.CurrentBase.BaseType == eBaseType.ke_HomePlate;
            _thirdOutCancelsAllRuns = outType == eOutType.ForceOut || outType == eOutType.StrikeOut || batterRunnerOut;
        }

        private void OnPlayReset(bool newHalfInning, bool newBatter)
        {
            _pendingRuns.Clear();
            _isThirdOutRecorded = false;
            _thirdOutCancelsAllRuns = false;
        }
    }
}
