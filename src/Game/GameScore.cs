/*
 * Keeps the scoreboard for the two sides: runs per inning, total runs, hits and errors. Each is
 * stored in an array indexed by the TeamSide value cast to int. Every mutating method first sends
 * a matching RPC to the other peers through BallGameModel. It then updates the local arrays and
 * raises an event so listeners can refresh. Total runs are recomputed by summing the inning list
 * rather than incremented, so the two cannot drift apart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameFramework;

namespace Game
{
    public class GameScore
    {
        /// <summary>
        /// Cached per-side sum of _inningRuns; after Reset it is written only by
        /// UpdateTotalTeamScore.
        /// </summary>
        private int[] _totalRuns;
        /// <summary>
        /// One list per side, indexed by zero-based inning and padded with zeros on demand by
        /// AddRunsToInning.
        /// </summary>
        private List<int>[] _inningRuns;
        private uint[] _totalHits;
        private uint[] _totalErrors;

        /// <summary>
        /// Starting each event with an empty delegate lets it be raised without a null check.
        /// </summary>
        public event Action<uint, TeamSide> OnUpdatedInningRuns = delegate { };
        public event Action<TeamSide> OnUpdatedHits = delegate { };
        public event Action<TeamSide> OnUpdatedErrors = delegate { };

        public GameScore()
        {
            Reset();
        }

        /// <summary>
        /// Deep copy: the arrays and each inning list are new, so changing the copy never alters
        /// the source. Subscribers are not copied.
        /// </summary>
        public GameScore(GameScore score)
        {
			_totalRuns = new int[score._totalRuns.Length];
			for (int i = 0; i < score._totalRuns.Length; ++i)
			{
				_totalRuns[i] = score._totalRuns[i];
			}

			_inningRuns = new List<int>[score._inningRuns.Length];
			for (int i = 0; i < score._inningRuns.Length; ++i)
			{
				List<int> inningRun = score._inningRuns[i];
				List<int> newInningRun = new List<int>();
				foreach (int run in inningRun)
				{
					newInningRun.Add(run);
				}
				_inningRuns[i] = newInningRun;
			}

			_totalHits = new uint[2];
			_totalErrors = new uint[2];
			for (int i=0; i<2; ++i) 
			{
				_totalHits [i] = score._totalHits [i];
				_totalErrors [i] = score._totalErrors [i];
			}
        }

        private bool IsMultiplayer
        {
            get { return ManagerSingleton<GlobalData>.Instance.GameSetup.IsMultiplayer; }
        }
       
        /// <summary>
        /// Replaces the arrays instead of clearing them, so a list obtained earlier from
        /// GetDetailedTeamRuns keeps its old data. Hits and errors start at zero by default.
        /// </summary>
        public void Reset()
        {
            _totalRuns = new int[2];
            _inningRuns = new List<int>[2];
            _totalHits = new uint[2];
            _totalErrors = new uint[2];

            for (int i = 0; i < 2; ++i)
            {
                _totalRuns[i] = 0;
                _inningRuns[i] = new List<int>();
            }
        }

        public int GetTotalTeamRuns(TeamSide ae_Side)
        {
            return _totalRuns[(int)ae_Side];
        }

        /// <summary>
        /// Sums only the first inning entries, capped at the recorded count. Example: inning 2 with
        /// runs [1,0,3] gives 1+0=1.
        /// </summary>
        public int GetTotalTeamRuns(TeamSide ae_Side, uint inning)
        {
            int totalRuns = 0;
            List<int> detailRuns = _inningRuns[(int)ae_Side];
            for (int i = 0; i < inning && i < detailRuns.Count; ++i)
            {
                totalRuns += GetDetailedTeamRuns(ae_Side)[i];
            }

            return totalRuns;
        }

        /// <summary>
        /// Returns the live list, not a copy, so edits made through it skip the totals and events.
        /// </summary>
        public List<int> GetDetailedTeamRuns(TeamSide ae_Side)
        {
            return _inningRuns[(int)ae_Side];
        }

        /// <summary>
        /// Example: inning 3 on an empty list appends four zeros, then adds runsCount at index 3. A
        /// zero runsCount still sends the RPC and pads the list, but leaves the total unchanged and
        /// raises no event.
        /// </summary>
        public void AddRunsToInning(int runsCount, uint inning, TeamSide side)
        {
            ManagerSingleton<BallGameModel>.Instance.SendServerToClientRPC("RPC_Score_AddRunsToInning", RPCMode.Others, runsCount, (int)inning, (int)side);

            while (inning >= _inningRuns[(int)side].Count)
            {
                _inningRuns[(int)side].Add(0);
            }

            _inningRuns[(int)side][(int)inning] += runsCount;

            if (runsCount != 0)
            {
                UpdateTotalTeamScore(side);
                OnUpdatedInningRuns(inning, side);
            }
        }

        private void UpdateTotalTeamScore(TeamSide ae_Side)
        {
            int totalTeamScore = 0;
            foreach (int run in _inningRuns[(int)ae_Side])
            {
                totalTeamScore += run;
            }

            _totalRuns[(int)ae_Side] = totalTeamScore;
        }

        public void AddHit(TeamSide teamSide)
        {
            ManagerSingleton<BallGameModel>.Instance.SendServerToClientRPC("RPC_Score_AddHit", RPCMode.Others, (int)teamSide);

            _totalHits[(int)teamSide]++;

            OnUpdatedHits(teamSide);
        }

        public void AddHits(uint numHits, TeamSide teamSide)
        {
            ManagerSingleton<BallGameModel>.Instance.SendServerToClientRPC("RPC_Score_AddHits", RPCMode.Others,
                                                                            (UInt32) numHits, (int) teamSide);

            _totalHits[(int)teamSide] += numHits;

            OnUpdatedHits(teamSide);
        }

        public void AddError(TeamSide teamSide)
        {
            ManagerSingleton<BallGameModel>.Instance.SendServerToClientRPC("RPC_Score_AddError", RPCMode.Others, (int)teamSide);

            _totalErrors[(int)teamSide]++;

            OnUpdatedErrors(teamSide);
        }

        public void AddErrors(uint numErrors, TeamSide teamSide)
        {
            ManagerSingleton<BallGameModel>.Instance.SendServerToClientRPC("RPC_Score_AddErrors", RPCMode.Others,
                                                                numErrors, (int)teamSide);

            _totalErrors[(int)teamSide] += numErrors;

            OnUpdatedErrors(teamSide);
        }

        public uint GetTotalHits(TeamSide teamSide)
        {
            return _totalHits[(int)teamSide];
        }
        public uint GetTotalErrors(TeamSide teamSide)
        {
            return _totalErrors[(int)teamSide];
        }
    }
}
