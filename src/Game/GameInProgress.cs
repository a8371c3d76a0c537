/*
 * Holds the whole state of a game in progress and moves it through custom ISerializable round
 * trips and copies. That state is both teams' data, the inning state, the at-bat count, pitcher
 * result data, the elapsed duration and two flags. Each nested type writes its fields under short
 * letter keys in GetObjectData and reads them back under the same keys in a matching serialization
 * constructor. Lists are stored as a count key followed by keys built from a base letter plus an
 * index. GameInProgress delegates Clear and serialization to its nested objects and copies their
 * fields in CopyDataFrom. A TeamData needs its Initialize or deserialization before Clear,
 * CopyDataFrom or GetGameInfoString can reach its score and stats objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Game
{
    /// <summary>
    /// GameInProgress stores information on an entire game that is currently in progress.
    /// </summary>
    [Serializable]
	public class GameInProgress : ISerializable
    {
        #region Construction
        /// <summary>
        /// Builds empty sub-objects, but neither TeamData has a TeamScoreData or PlayerStats yet,
        /// so each team must go through TeamData.Initialize before Clear, CopyDataFrom or
        /// GetGameInfoString use it. IsDataValid and IsGameOver keep their default of false here.
        /// </summary>
        public GameInProgress()
        {
            HomeTeamInfo = new TeamData();
            AwayTeamInfo = new TeamData();
            InningInfo = new InningData();
            // The InningData constructor already made a runner list; Initialize swaps in another
            // empty one, so the runner list is empty either way.
            InningInfo.Initialize();
            AtBatInfo = new AtBatData();
            ResultInfo = new PitcherResultData();
            GameDuration = 0.0f;
        }

        /// <summary>
        /// Rebuilds the game from the keys written by GetObjectData; each sub-object is restored
        /// through its own serialization constructor, so key names and order of reads inside those
        /// constructors must mirror their writers.
        /// </summary>
        public GameInProgress(SerializationInfo info, StreamingContext context)
        {
            IsDataValid = info.GetBoolean(_kIsDataValid);
            HomeTeamInfo = (TeamData)info.GetValue(_kHomeTeamDataKey, typeof(TeamData));
            AwayTeamInfo = (TeamData)info.GetValue(_kAwayTeamDataKey, typeof(TeamData));
            InningInfo = (InningData)info.GetValue(_kInningDataKey, typeof(InningData));
            AtBatInfo = (AtBatData)info.GetValue(_kAtBatDataKey, typeof(AtBatData));
            ResultInfo = (PitcherResultData)info.GetValue(_kResultInfoKey, typeof(PitcherResultData));

            // SerializationInfo.GetValue throws SerializationException when a key is absent, so
            // data written without a duration entry loads with 0 instead of failing the whole
            // load.
            try
            {
                GameDuration = (float)info.GetValue(_kGameDurationKey, typeof(float));
            }
            catch (SerializationException)
            {
                GameDuration = 0.0f;
            }

            // Same fallback for the game-over flag: a missing entry yields false rather than an
            // exception.
            try
            {
                IsGameOver = info.GetBoolean(_kIsGameOverKey);
            }
            catch (SerializationException)
            {
                IsGameOver = false;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Only set by deserialization, CopyDataFrom or a caller; a freshly constructed game
        /// reports false.
        /// </summary>
        public bool IsDataValid
        {
            set { _isValidData = value; }
            get { return _isValidData; }
        }

        public bool IsGameOver
        {
            get { return _isGameOver; }
            set { _isGameOver = value; }
        }
        #endregion

        #region Public Functions
		/// <summary>
		/// Clears the data.
		/// </summary>
        public void Clear()
        {
            // TeamData.Clear dereferences its TeamScoreData, so both teams must have been
            // initialized or deserialized before this call.
            HomeTeamInfo.Clear();
            AwayTeamInfo.Clear();
            InningInfo.Clear();
            AtBatInfo.Clear();
            // ResultInfo.Clear allocates fresh two-slot arrays and sets both pitcher ids to -1;
            // IsDataValid and IsGameOver keep their current values.
            ResultInfo.Clear();
            GameDuration = 0.0f;
        }

		/// <summary>
		/// Gets the object data.
		/// </summary>
		/// <param name="info">Info.</param>
		/// <param name="context">Context.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Keys here must match the serialization constructor one for one. Each sub-object is
            // written with its declared type and serializes into its own SerializationInfo, which
            // is why the nested classes can reuse the same single-letter keys without clashing.
            info.AddValue(_kIsDataValid, IsDataValid);
            info.AddValue(_kHomeTeamDataKey, HomeTeamInfo, typeof(TeamData));
            info.AddValue(_kAwayTeamDataKey, AwayTeamInfo, typeof(TeamData));
            info.AddValue(_kInningDataKey, InningInfo, typeof(InningData));
            info.AddValue(_kAtBatDataKey, AtBatInfo, typeof(AtBatData));
            info.AddValue(_kResultInfoKey, ResultInfo, typeof(PitcherResultData));
            info.AddValue(_kGameDurationKey, GameDuration, typeof(float));
            info.AddValue(_kIsGameOverKey, IsGameOver);
        }

		/// <summary>
		/// Copies the data from another datastore.
		/// </summary>
		/// <param name="other">The datastore that will be copied to this one.</param>
        public void CopyDataFrom(GameInProgress other)
        {
            // Team copying goes through TeamData.CopyDataFrom, which clears this side first; that
            // method never reassigns the ref argument, so other keeps its team objects.
            HomeTeamInfo.CopyDataFrom(ref other.HomeTeamInfo);
            AwayTeamInfo.CopyDataFrom(ref other.AwayTeamInfo);
            // Inning state is copied field by field, leaving this object's InningData instance in
            // place.
            InningInfo.CurrentInning = other.InningInfo.CurrentInning;
            InningInfo.CurrentInningSide = other.InningInfo.CurrentInningSide;
            InningInfo.Outs = other.InningInfo.Outs;
            // Each runner is rebuilt as a new RunnerOnBase from the other game's values, so later
            // edits to a runner in one game do not show in the other.
            for (int i = 0; i < other.InningInfo.RunnersOnBase.Count; ++i )
            {
                InningInfo.RunnersOnBase.Add(new RunnerOnBase(other.InningInfo.RunnersOnBase[i].RunnerId, other.InningInfo.RunnersOnBase[i].Base, other.InningInfo.RunnersOnBase[i].IdOfResponsiblePitcher));
            }
            AtBatInfo.AtBatBalls = other.AtBatInfo.AtBatBalls;
            AtBatInfo.AtBatStrikes = other.AtBatInfo.AtBatStrikes;
            ResultInfo.WinningPitcherId = other.ResultInfo.WinningPitcherId;
            ResultInfo.LosingPitcherId = other.ResultInfo.LosingPitcherId;
            // Copies element by element into this object's own two-slot arrays, so the two games
            // never share an array; both sides need at least two slots, which Clear and the
            // serialization constructor provide.
            for (int i = 0; i < 2; ++i )
            {
                ResultInfo.PitchersInitialLead[i] = other.ResultInfo.PitchersInitialLead[i];
                ResultInfo.PitchersInitialBaserunnerCount[i] = other.ResultInfo.PitchersInitialBaserunnerCount[i];
            }
            GameDuration = other.GameDuration;
            IsDataValid = other.IsDataValid;
            IsGameOver = other.IsGameOver;
        }

        /// <summary>
        /// Looks up each team's display info through the SimulationDataManager singleton. It
        /// formats the home abbreviation and runs, then the away abbreviation and runs, then the
        /// inning side text and a one-based inning number with its suffix. CurrentInning counts
        /// from zero, so with CurrentInning 2 the string ends with the side text followed by "
        /// 3rd".
        /// </summary>
        public string GetGameInfoString()
        {
            CYVERATeamInfo homeTeam = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(HomeTeamInfo.Team);
            CYVERATeamInfo awayTeam = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(AwayTeamInfo.Team);
            string gameInfoString = homeTeam.Abbreviation + " " + HomeTeamInfo.TeamScoreData.TotalRuns
                + ", " + awayTeam.Abbreviation + " " + AwayTeamInfo.TeamScoreData.TotalRuns + " - "
                + InningSideExt.AsString(InningInfo.CurrentInningSide) + " " + (InningInfo.CurrentInning+1) + GetInningSuffix(InningInfo.CurrentInning + 1);
            return gameInfoString;
        }

        /// <summary>
        /// Only 1, 2 and 3 get their own suffix; every other value, including 0, returns "th", so
        /// inning 4 becomes "4th" in GetGameInfoString.
        /// </summary>
        public string GetInningSuffix(uint inning)
        {
            switch(inning)
            {
                case (1):
                return "st";
                case (2):
                return "nd";
                case (3):
                return "rd";
                default:
                return "th";
            }
        }
        #endregion

        #region Nested Classes

		/// <summary>
		/// The data stored in a runner on base.
		/// </summary>
        [Serializable]
        public class RunnerOnBase : ISerializable
        {
            /// <summary>
            /// These keys only have to be distinct within one runner's own serialization data.
            /// </summary>
            private const string _kRunnerIdKey = "a";
            private const string _kBaseKey = "b";
            private const string _kIdOfResponsiblePitcherKey = "c";

            /// <summary>
            /// Base is stored as its int value and cast back, so the numeric values of eBaseType
            /// must stay the same between writing and reading.
            /// </summary>
            public RunnerOnBase(SerializationInfo info, StreamingContext context)
            {
                this.RunnerId = info.GetInt32(_kRunnerIdKey);
                this.Base = (eBaseType)info.GetInt32(_kBaseKey);
                this.IdOfResponsiblePitcher = info.GetInt32(_kIdOfResponsiblePitcherKey);
            }

            /// <summary>
            /// Used by GameInProgress.CopyDataFrom to clone runners field by field.
            /// </summary>
            public RunnerOnBase(int runnerId, eBaseType onBase, int pitcherId)
            {
                this.RunnerId = runnerId;
                this.Base = onBase;
                this.IdOfResponsiblePitcher = pitcherId;
            }

			/// <summary>
			/// Gets the object data.
			/// </summary>
			/// <param name="info">Info.</param>
			/// <param name="context">Context.</param>
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue(_kRunnerIdKey, this.RunnerId);
                // Written as int to match the GetInt32 read in the serialization constructor.
                info.AddValue(_kBaseKey, (int)this.Base);
                info.AddValue(_kIdOfResponsiblePitcherKey, IdOfResponsiblePitcher);
            }

            public int RunnerId;
            public eBaseType Base;
            public int IdOfResponsiblePitcher;
        }

		/// <summary>
		/// The score data on a team during a game.
		/// </summary>
        [System.Serializable]
        public class ScoreData : ISerializable
        {
            private const string _kTotalRunsKey = "a";
            private const string _kTotalHitsKey = "b";
            private const string _kTotalErrosKey = "c";
            private const string _kInningRunsCountKey = "d";
            private const string _kInningRunsKey = "e";

            /// <summary>
            /// TotalRuns is signed while hits and errors are unsigned, and each is read back with
            /// the matching GetInt32 or GetUInt32 call.
            /// </summary>
            public int TotalRuns;
            public uint TotalHits;
            public uint TotalErrors;
            /// <summary>
            /// Serialized as a count under key d followed by one entry per index under e0, e1 and
            /// so on.
            /// </summary>
            public List<int> InningRuns;

            /// <summary>
            /// Construct a Team Score object. Need to call Initialize before using.
            /// </summary>
            public ScoreData()
            {
                // The list must exist before Clear runs, because Clear calls InningRuns.Clear;
                // after this constructor the object is already usable and Initialize only swaps in
                // another empty list.
                InningRuns = new List<int>();
                Clear();
            }

            public ScoreData(SerializationInfo info, StreamingContext context)
            {
                TotalRuns = info.GetInt32(_kTotalRunsKey);
                TotalHits = info.GetUInt32(_kTotalHitsKey);
                TotalErrors = info.GetUInt32(_kTotalErrosKey);
                // The count is read first so the loop knows how many indexed keys exist: with a
                // count of 3 the runs come from e0, e1 and e2.
                int rubsCount = info.GetInt32(_kInningRunsCountKey);
                InningRuns = new List<int>();
                for (int i = 0; i < rubsCount; ++i)
                {
                    InningRuns.Add(info.GetInt32(_kInningRunsKey + i));
                }
            }

			/// <summary>
			/// Gets the object data.
			/// </summary>
			/// <param name="info">Info.</param>
			/// <param name="context">Context.</param>
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue(_kTotalRunsKey, TotalRuns);
                info.AddValue(_kTotalHitsKey, TotalHits);
                info.AddValue(_kTotalErrosKey, TotalErrors);
                // The count goes out before the entries so the reader can rebuild the list without
                // probing for keys.
                info.AddValue(_kInningRunsCountKey, InningRuns.Count);
                for (int i = 0; i < InningRuns.Count; ++i)
                {
                    info.AddValue(_kInningRunsKey + i, InningRuns[i]);
                }
            }

			/// <summary>
			/// Initialize this instance.
			/// </summary>
            public void Initialize()
            {
                // Replaces the list instead of clearing it, so any other holder of the previous
                // list keeps its contents.
                InningRuns = new List<int>();
            }

			/// <summary>
			/// Clear this instance.
			/// </summary>
            public void Clear()
            {
                // Clears the existing list in place and zeroes all three totals.
                InningRuns.Clear();
                TotalRuns = 0;
                TotalHits = 0;
                TotalErrors = 0;
            }
        }

		/// <summary>
		/// The data for a player that has been used in the game.
		/// </summary>
        [System.Serializable]
        public class UsedBatterInfo : ISerializable
        {
            private const string _kIdKey = "a";
            private const string _kBattingResultsKey = "b";
            private const string _kFieldingResultsKey = "c";

            public int Id;
            public BattingResults BattingStats;
            public FieldingResults FieldingStats;

            public UsedBatterInfo()
            {
                // Creates empty stats holders; Id stays 0 until the caller assigns it.
                BattingStats = new BattingResults();
                FieldingStats = new FieldingResults();
            }

            public UsedBatterInfo(SerializationInfo info, StreamingContext context)
            {
                Id = info.GetInt32(_kIdKey);
                // Both stats objects are restored through their own serialization; a missing key
                // here throws, as there is no fallback.
                BattingStats = (BattingResults)info.GetValue(_kBattingResultsKey, typeof(BattingResults));
                FieldingStats = (FieldingResults)info.GetValue(_kFieldingResultsKey, typeof(FieldingResults));
            }

			/// <summary>
			/// Gets the object data.
			/// </summary>
			/// <param name="info">Info.</param>
			/// <param name="context">Context.</param>
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue(_kIdKey, Id);
                info.AddValue(_kBattingResultsKey, BattingStats, typeof(BattingResults));
                info.AddValue(_kFieldingResultsKey, FieldingStats, typeof(FieldingResults));
            }
        }

		/// <summary>
		/// The data for a pitcher that has been used in the game.
		/// </summary>
        [System.Serializable]
        public class UsedPitcherInfo : ISerializable
        {
            private const string _kIdKey = "a";
            private const string _kPitchingResultsKey = "b";
            private const string _kFieldingResultsKey = "c";
            private const string _kSavedStaminaKey = "d";
            public int Id;
            public PitchingResults PitchingStats;
            public FieldingResults FieldingStats;
            /// <summary>
            /// Serialized as a float; unlike GameDuration, its read has no fallback, so data
            /// lacking key d fails to load.
            /// </summary>
            public float SavedStamina;

            public UsedPitcherInfo()
            {
                // Creates empty stats holders; Id and SavedStamina stay 0 until assigned.
                PitchingStats = new PitchingResults();
                FieldingStats = new FieldingResults();
            }

            public UsedPitcherInfo(SerializationInfo info, StreamingContext context)
            {
                Id = info.GetInt32(_kIdKey);
                PitchingStats = (PitchingResults)info.GetValue(_kPitchingResultsKey, typeof(PitchingResults));
                FieldingStats = (FieldingResults)info.GetValue(_kFieldingResultsKey, typeof(FieldingResults));
                // GetValue returns object, so the cast unboxes the stored float.
                SavedStamina = (float)info.GetValue(_kSavedStaminaKey, typeof(float));
            }

			/// <summary>
			/// Gets the object data.
			/// </summary>
			/// <param name="info">Info.</param>
			/// <param name="context">Context.</param>
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue(_kIdKey, Id);
                info.AddValue(_kPitchingResultsKey, PitchingStats, typeof(PitchingResults));
                info.AddValue(_kFieldingResultsKey, FieldingStats, typeof(FieldingResults));
                info.AddValue(_kSavedStaminaKey, SavedStamina, typeof(float));
            }
        }

		/// <summary>
		/// Team data.
		/// </summary>
        [System.Serializable]
        public class TeamData : ISerializable
        {
            /// <summary>
            /// Base letters for TeamData's own entries; several are combined with an index or
            /// running counter to form per-item keys such as p0 or h5.
            /// </summary>
            private const string _kTeamKey = "a";
            private const string _kBatterIndexKey = "b";
            private const string _kPitcherIndexKey = "c";
            private const string _kScoreDataKey = "d";
            private const string _kPlayerStatsKey = "e";
            private const string _kBattingLineupKey = "f";
            private const string _kUsedBattersCountKey = "g";
            private const string _kUsedBattersKey = "h";
            private const string _kBenchCountKey = "i";
            private const string _kBenchKey = "j";
            private const string _kUsedPitchersCountKey = "k";
            private const string _kUsedPitchersKey = "l";
            private const string _kBullpenCountKey = "m";
            private const string _kBullpenKey = "n";
            private const string _kPticherHandednessKey = "o";
            private const string _kBattingLineupPlayerIdKey = "p";
            private const string _kBattingLineupLineupPositionKey = "q";
            private const string _kBattingLineupPositionKey = "s";
            private const string _kPitcherFacedOneBatter = "t";
            private const string _kUniform = "u";

            public eTeam Team;
            /// <summary>
            /// Serialized as plain ints and copied directly; nothing in this class bounds-checks
            /// them against the lineup or pitcher lists.
            /// </summary>
            public int BatterIndex;
            public int PitcherIndex;
            public bool PitcherFacedOneBatter;

            public ScoreData TeamScoreData;
            public TeamPlayerStats PlayerStats;

            /// <summary>
            /// Nine lineup slots; UsedBatters holds one list for each of the same nine indices, and
            /// both arrays always have length 9 after construction, Initialize or deserialization.
            /// </summary>
            public RBITeam.LineupEntry[] BattingLineup;
            public List<UsedBatterInfo>[] UsedBatters;
            public List<int> Bench;
            public List<UsedPitcherInfo> UsedPitchers;
            public List<int> Bullpen;
            public eHandedness PitcherHandedness;
            public eUniform Uniform;

            /// <summary>
            /// Construct a TeamData object. Need to call Initialize to start using.
            /// </summary>
            public TeamData()
            {
                // Each slot starts as a placeholder entry with -1 ids and eRBITeamPosition.Count.
                // TeamScoreData and PlayerStats stay null until Initialize or deserialization sets
                // them.
                BattingLineup = new RBITeam.LineupEntry[9];
                for (int i = 0; i < 9; ++i)
                {
                    BattingLineup[i] = new RBITeam.LineupEntry(-1, -1, eRBITeamPosition.Count);
                }
                Bench = new List<int>();
                UsedBatters = new List<UsedBatterInfo>[9];
                for (int i = 0; i < 9; ++i)
                {
                    UsedBatters[i] = new List<UsedBatterInfo>();
                }
                UsedPitchers = new List<UsedPitcherInfo>();
                Bullpen = new List<int>();
                Uniform = eUniform.None;
            }

            /// <summary>
            /// Reads must follow exactly the key scheme and loop order of GetObjectData below, or
            /// indexed keys will not be found.
            /// </summary>
            public TeamData(SerializationInfo info, StreamingContext context)
            {
                Team = (eTeam)info.GetInt32(_kTeamKey);
                BatterIndex = info.GetInt32(_kBatterIndexKey);
                PitcherIndex = info.GetInt32(_kPitcherIndexKey);
                PitcherFacedOneBatter = info.GetBoolean(_kPitcherFacedOneBatter);
                TeamScoreData = (ScoreData)info.GetValue(_kScoreDataKey, typeof(ScoreData));
                PlayerStats = (TeamPlayerStats)info.GetValue(_kPlayerStatsKey, typeof(TeamPlayerStats));
                BattingLineup = new RBITeam.LineupEntry[9];
                PitcherHandedness = (eHandedness)info.GetInt32(_kPticherHandednessKey);
                Uniform = (eUniform)info.GetInt32(_kUniform);
                // Each lineup slot is split across three keys: slot 4 is read from p4, q4 and s4.
                for (int i = 0; i < 9; ++i)
                {
                    int lineupPlayerId = info.GetInt32(_kBattingLineupPlayerIdKey + i);
                    int lineupLineupId = info.GetInt32(_kBattingLineupLineupPositionKey + i);
                    eRBITeamPosition lineupPosition = (eRBITeamPosition)info.GetInt32(_kBattingLineupPositionKey + i);
                    BattingLineup[i] = new RBITeam.LineupEntry(lineupPlayerId, lineupLineupId, lineupPosition); 
                }
                UsedBatters = new List<UsedBatterInfo>[9];
                // The used-batter key counter runs across all nine slots. If slot 0 holds 2
                // batters and slot 1 holds 1, the counts are g0=2 and g1=1 and the batters sit
                // under h0, h1 and h2. The reader must advance the counter exactly as the writer
                // did.
                int count = 0;
                for (int i = 0; i < 9; ++i )
                {
                    int batterCount = info.GetInt32(_kUsedBattersCountKey + i);
                    UsedBatters[i] = new List<UsedBatterInfo>();
                    for (int j = 0; j < batterCount; ++j )
                    {
                        UsedBatters[i].Add( (UsedBatterInfo)info.GetValue(_kUsedBattersKey + count, typeof(UsedBatterInfo)) );
                        ++count;
                    }
                }

                // The same count variable is reused for each list, read from that list's count key
                // just before its entries.
                count = info.GetInt32(_kBenchCountKey);
                Bench = new List<int>();
                for (int i = 0; i < count; ++i )
                {
                    Bench.Add(info.GetInt32(_kBenchKey + i));
                }

                count = info.GetInt32(_kUsedPitchersCountKey);
                UsedPitchers = new List<UsedPitcherInfo>();
                for (int i = 0; i < count; ++i)
                {
                    // Pitchers come from keys l0, l1 and so on; each is cast to UsedPitcherInfo
                    // and restored by that class's serialization constructor.
                    UsedPitchers.Add( (UsedPitcherInfo)info.GetValue(_kUsedPitchersKey + i, typeof(UsedPitcherInfo)) );
                }

                count = info.GetInt32(_kBullpenCountKey);
                Bullpen = new List<int>();
                for (int i = 0; i < count; ++i)
                {
                    Bullpen.Add( info.GetInt32(_kBullpenKey + i) );
                }
            }

			/// <summary>
			/// Gets the object data.
			/// </summary>
			/// <param name="info">Info.</param>
			/// <param name="context">Context.</param>
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                // Enum fields are written as ints to match the GetInt32 reads and casts in the
                // serialization constructor.
                info.AddValue(_kTeamKey, (int)Team);
                info.AddValue(_kBatterIndexKey, BatterIndex);
                info.AddValue(_kPitcherIndexKey, PitcherIndex);
                info.AddValue(_kPitcherFacedOneBatter, PitcherFacedOneBatter);
                info.AddValue(_kScoreDataKey, TeamScoreData, typeof(ScoreData));
                info.AddValue(_kPlayerStatsKey, PlayerStats, typeof(TeamPlayerStats));
                info.AddValue(_kPticherHandednessKey, (int)PitcherHandedness);
                info.AddValue(_kUniform, (int)Uniform);
                // Every slot is dereferenced here, so all nine lineup entries must be non-null
                // when serializing, which is not the case right after Clear.
                for (int i = 0; i < 9; ++i)
                {
                    info.AddValue(_kBattingLineupPlayerIdKey + i, BattingLineup[i].PlayerId);
                    info.AddValue(_kBattingLineupLineupPositionKey + i, BattingLineup[i].LineupPosition);
                    info.AddValue(_kBattingLineupPositionKey + i, (int)BattingLineup[i].RbiPosition);
                }
                // Mirrors the running counter in the serialization constructor so used-batter keys
                // stay contiguous across slots.
                int count = 0;
                for (int i = 0; i < 9; ++i)
                {
                    info.AddValue(_kUsedBattersCountKey + i, UsedBatters[i].Count);
                    for (int j = 0; j < UsedBatters[i].Count; ++j )
                    {
                        info.AddValue(_kUsedBattersKey + count, UsedBatters[i][j], typeof(UsedBatterInfo));
                        ++count;
                    }
                }

                // Each remaining list is written as its count followed by indexed entries, in the
                // same order the constructor reads them.
                info.AddValue(_kBenchCountKey, Bench.Count);
                for(int i = 0; i < Bench.Count; ++i)
                {
                    info.AddValue(_kBenchKey + i, Bench[i]);
                }

                info.AddValue(_kUsedPitchersCountKey, UsedPitchers.Count);
                for (int i = 0; i < UsedPitchers.Count; ++i)
                {
                    info.AddValue(_kUsedPitchersKey + i, UsedPitchers[i], typeof(UsedBatterInfo));
                }

                info.AddValue(_kBullpenCountKey, Bullpen.Count);
                for(int i = 0; i < Bullpen.Count; ++i)
                {
                    info.AddValue(_kBullpenKey + i, Bullpen[i]);
                }
            }

			/// <summary>
			/// Initialize this instance.
			/// </summary>
			/// <param name="team">Team.</param>
			/// <param name="rosterType">Roster type.</param>
			/// <param name="rosterSize">Roster size.</param>
			/// <param name="opposingPitcherHandedness">Opposing pitcher handedness.</param>
			/// <param name="usingDH">If set to <c>true</c> using designated hitter.</param>
            public void Initialize(eTeam team, eRosterType rosterType, int rosterSize,
                eHandedness opposingPitcherHandedness, bool usingDH)
            {
                // Prepares the team for a new game with fresh score data and player stats seeded
                // from the roster that SimulationDataManager returns. It also sets placeholder
                // lineup slots and empty bench, pitcher and bullpen lists. BatterIndex,
                // PitcherIndex, PitcherHandedness and Uniform are left as they were.
                Team = team;
                TeamScoreData = new ScoreData();
                // ScoreData's constructor already built an empty list, so this Initialize call
                // leaves the runs list empty.
                TeamScoreData.Initialize();

                PlayerStats = new TeamPlayerStats();
                // The roster is fetched for the requested roster type and size against the
                // opposing pitcher's handedness, and PlayerStats is seeded from it.
                RBITeam rbiTeam = ManagerSingleton<SimulationDataManager>.Instance.GetRBITeam(Team, rosterType);
                RBITeam.RosterData roster = rbiTeam.GetRosterData(true, opposingPitcherHandedness, rosterSize);
                PlayerStats.InitLineupStats(Team, roster, rosterType, true);
                // Rebuilt here even though the constructor already made them, so Initialize also
                // resets a team that was in use.
                BattingLineup = new RBITeam.LineupEntry[9];
                UsedBatters = new List<UsedBatterInfo>[9];
                for (int i = 0; i < 9; ++i)
                {
                    UsedBatters[i] = new List<UsedBatterInfo>();
                    BattingLineup[i] = new RBITeam.LineupEntry(-1, -1, eRBITeamPosition.Count);
                }
                Bench = new List<int>();
                UsedPitchers = new List<UsedPitcherInfo>();
                Bullpen = new List<int>();
            }

			/// <summary>
			/// Clear this instance.
			/// </summary>
            public void Clear()
            {
                // Needs TeamScoreData to exist. PlayerStats and PitcherHandedness are not touched.
                // Lineup slots become null rather than the placeholder entries used by the
                // constructor, so they must be refilled before anything reads or serializes them.
                Team = eTeam.None;
                BatterIndex = 0;
                PitcherIndex = 0;
                PitcherFacedOneBatter = false;
                Uniform = eUniform.None;
                TeamScoreData.Clear();

                for (int i = 0; i < 9; ++i)
                {
                    BattingLineup[i] = null;
                    UsedBatters[i].Clear();
                }
                Bench.Clear();
                UsedPitchers.Clear();
                Bullpen.Clear();
            }

			/// <summary>
			/// Copies the data from another team's stored data.
			/// </summary>
			/// <param name="other">Other.</param>
            public void CopyDataFrom(ref TeamData other)
            {
                // Clearing first leaves this team's lists empty, so the loops below reproduce
                // other's lists rather than append to old contents.
                Clear();
                Team = other.Team;
                BatterIndex = other.BatterIndex;
                PitcherIndex = other.PitcherIndex;
                PitcherFacedOneBatter = other.PitcherFacedOneBatter;
                PitcherHandedness = other.PitcherHandedness;
                // Totals go into this side's existing ScoreData, which must already be non-null.
                TeamScoreData.TotalErrors = other.TeamScoreData.TotalErrors;
                TeamScoreData.TotalHits = other.TeamScoreData.TotalHits;
                TeamScoreData.TotalRuns = other.TeamScoreData.TotalRuns;
                Uniform = other.Uniform;

                // Per-inning runs are copied value by value into this side's own list.
                for (int i = 0; i < other.TeamScoreData.InningRuns.Count; ++i)
                {
                    TeamScoreData.InningRuns.Add(other.TeamScoreData.InningRuns[i]);
                }

                // The lists on this side are separate from other's, but the lineup entries and
                // used batter and pitcher objects they hold are the same instances. Changing one
                // of those objects changes both teams' data.
                for (int i = 0; i < 9; ++i)
                {
                    BattingLineup[i] = other.BattingLineup[i];
                    for (int j = 0; j < other.UsedBatters[i].Count; ++j)
                    {
                        UsedBatters[i].Add(other.UsedBatters[i][j]);
                    }
                }

                for (int i = 0; i < other.Bench.Count; ++i)
                {
                    Bench.Add(other.Bench[i]);
                }
                for (int i = 0; i < other.UsedPitchers.Count; ++i)
                {
                    UsedPitchers.Add(other.UsedPitchers[i]);
                }
                for (int i = 0; i < other.Bullpen.Count; ++i)
                {
                    Bullpen.Add(other.Bullpen[i]);
                }

                // Player stats are merged through TeamPlayerStats.UpdatePlayerStats, so this
                // side's PlayerStats must already exist.
                PlayerStats.UpdatePlayerStats(other.PlayerStats, false);
            }


        }

		/// <summary>
		/// Inning data.
		/// </summary>
        [System.Serializable]
        public class InningData : ISerializable
        {
            private const string _kOutsKey = "a";
            private const string _kCurrentInningKey = "b";
            private const string _kCurrentInningSideKey = "c";
            private const string _kRunnersOnBaseNumberKey = "d";
            private const string _kRunnersOnBaseKey = "e";

            /// <summary>
            /// CurrentInning counts from zero; GetGameInfoString adds one for display.
            /// </summary>
            public int Outs;
            public uint CurrentInning;
            public InningSide CurrentInningSide;
            public List<RunnerOnBase> RunnersOnBase;

            /// <summary>
            /// Construct the Inning Data object - need to call initialize to start using.
            /// </summary>
            public InningData()
            {
                // The list must exist before Clear, which clears it; the object is usable right
                // after construction.
                RunnersOnBase = new List<RunnerOnBase>();
                Clear();
            }

            public InningData(SerializationInfo info, StreamingContext context)
            {
                // The inning side is stored as an int and cast back to InningSide.
                Outs = info.GetInt32(_kOutsKey);
                CurrentInning = info.GetUInt32(_kCurrentInningKey);
                CurrentInningSide = (InningSide)info.GetInt32(_kCurrentInningSideKey);
                // Runner count comes first, then runners from e0, e1 and so on; two runners mean
                // keys e0 and e1.
                int runnerCount = info.GetInt32(_kRunnersOnBaseNumberKey);
                RunnersOnBase = new List<RunnerOnBase>();
                for (int i = 0; i < runnerCount; ++i)
                {
                    RunnersOnBase.Add((RunnerOnBase)info.GetValue(_kRunnersOnBaseKey + i, typeof(RunnerOnBase)));
                }
            }

			/// <summary>
			/// Gets the object data.
			/// </summary>
			/// <param name="info">Info.</param>
			/// <param name="context">Context.</param>
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue(_kOutsKey, Outs);
                info.AddValue(_kCurrentInningKey, CurrentInning);
                info.AddValue(_kCurrentInningSideKey, (int)CurrentInningSide);
                // The count precedes the runners so the reader knows how many indexed keys to
                // read.
                info.AddValue(_kRunnersOnBaseNumberKey, RunnersOnBase.Count);
                for (int i = 0; i < RunnersOnBase.Count; ++i)
                {
                    info.AddValue(_kRunnersOnBaseKey + i, RunnersOnBase[i], typeof(RunnerOnBase));
                }
            }

            public void Initialize()
            {
                // Replaces the runner list rather than clearing it; Outs, inning and side keep
                // their values.
                RunnersOnBase = new List<RunnerOnBase>();
            }

			/// <summary>
			/// Clear this instance.
			/// </summary>
            public void Clear()
            {
                // Resets to before the first inning: zero outs, inning 0, side None and no
                // runners.
                Outs = 0;
                CurrentInning = 0;
                CurrentInningSide = InningSide.None;
                RunnersOnBase.Clear();
            }
        }

		/// <summary>
		/// At-bat count data.
		/// </summary>
        [System.Serializable]
        public class AtBatData : ISerializable
        {
            private const string _kAtBatStrikesKey = "a";
            private const string _kAtBatBallsKey = "b";

            public uint AtBatStrikes;
            public uint AtBatBalls;

            public AtBatData()
            {
                // Both counts start at zero.
                Clear();
            }

            public AtBatData(SerializationInfo info, StreamingContext context)
            {
                // Both counts are unsigned and read with GetUInt32 to match how they are written.
                AtBatStrikes = info.GetUInt32(_kAtBatStrikesKey);
                AtBatBalls = info.GetUInt32(_kAtBatBallsKey);
            }

			/// <summary>
			/// Gets the object data.
			/// </summary>
			/// <param name="info">Info.</param>
			/// <param name="context">Context.</param>
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue(_kAtBatStrikesKey, AtBatStrikes);
                info.AddValue(_kAtBatBallsKey, AtBatBalls);
            }

			/// <summary>
			/// Clear this instance.
			/// </summary>
            public void Clear()
            {
                AtBatStrikes = 0;
                AtBatBalls = 0;
            }
        }

		/// <summary>
		/// Data on which pitchers won and which pitchers lost.
		/// </summary>
        [System.Serializable]
        public class PitcherResultData : ISerializable
        {
            private const string _kWinningPitcherKey = "a";
            private const string _kLosingPitcherKey = "b";
            private const string _kPitchersInitialLead = "c";
            private const string _kPitchersInitialBaserunnerCount = "d";

            public int WinningPitcherId;
            public int LosingPitcherId;
            /// <summary>
            /// Both arrays always have exactly two slots, whether built by Clear or by
            /// deserialization, and the copy and serialization loops index 0 and 1 only.
            /// </summary>
            public int[] PitchersInitialLead;
            public int[] PitchersInitialBaserunnerCount;

            public PitcherResultData()
            {
                // Clear sets the -1 ids and allocates both arrays, so a new instance is ready
                // without further setup.
                Clear();
            }

            public PitcherResultData(SerializationInfo info, StreamingContext context)
            {
                WinningPitcherId = info.GetInt32(_kWinningPitcherKey);
                LosingPitcherId = info.GetInt32(_kLosingPitcherKey);
                // Fixed at two slots; keys c0 and c1 hold the leads and d0 and d1 the baserunner
                // counts.
                PitchersInitialLead = new int[2];
                PitchersInitialBaserunnerCount = new int[2];
                for (int i = 0; i < 2; ++i )
                {
                    PitchersInitialLead[i] = info.GetInt32(_kPitchersInitialLead + i);
                    PitchersInitialBaserunnerCount[i] = info.GetInt32(_kPitchersInitialBaserunnerCount + i);
                }
            }

			/// <summary>
			/// Gets the object data.
			/// </summary>
			/// <param name="info">Info.</param>
			/// <param name="context">Context.</param>
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue(_kWinningPitcherKey, WinningPitcherId);
                info.AddValue(_kLosingPitcherKey, LosingPitcherId);
                for (int i = 0; i < 2; ++i )
                {
                    info.AddValue(_kPitchersInitialLead + i, PitchersInitialLead[i]);
                    info.AddValue(_kPitchersInitialBaserunnerCount + i, PitchersInitialBaserunnerCount[i]);
                }
            }

			/// <summary>
			/// Clear this instance.
			/// </summary>
            public void Clear()
            {
                // -1 is the value both pitcher ids hold until something assigns them.
                WinningPitcherId = -1;
                LosingPitcherId = -1;
                // New arrays are allocated rather than zeroed in place, so a caller that kept the
                // old arrays still sees the old values.
                PitchersInitialLead = new int[2];
                PitchersInitialBaserunnerCount = new int[2];
            }
        }

        #endregion

        #region Member Variables

        /// <summary>
        /// Top-level keys for GameInProgress's own serialization data; they only need to be
        /// distinct from each other, not from the nested classes' keys.
        /// </summary>
        private const string _kIsDataValid = "a";
        private const string _kHomeTeamDataKey = "b";
        private const string _kAwayTeamDataKey = "c";
        private const string _kInningDataKey = "d";
        private const string _kAtBatDataKey = "e";
        private const string _kResultInfoKey = "f";
        private const string _kGameDurationKey = "g";
        private const string _kIsGameOverKey = "h";

        private bool _isValidData;
        private bool _isGameOver;

        #endregion
        #region Member Variables

        /// <summary>
        /// Public and replaceable, but the rest of the class expects all five sub-objects to be
        /// non-null.
        /// </summary>
        public TeamData HomeTeamInfo;
        public TeamData AwayTeamInfo;
        public InningData InningInfo;
        public AtBatData AtBatInfo;
        public PitcherResultData ResultInfo;
        /// <summary>
        /// Reset to 0 by the default constructor and Clear, and by deserialization when key g is
        /// absent.
        /// </summary>
        public float GameDuration;

        #endregion
    }
}
