namespace Game
{
    /// <summary>
    /// Decides the outcome of a simulated at-bat in three draws: who wins the hit check (batter or
    /// pitcher, in proportion to their check numbers), how well (poor, okay, good, from the
    /// winner's quality weights) and what happens (from the result weights of the winner, the
    /// quality, and whether runners are on). Weights are per mille; modifiers are added to them
    /// and kept apart for the batter and the pitcher so either set can be cleared.
    /// </summary>
    public class SimEngineHitTable
    {
        private const int _kResultCount = (int)SimEngine.HitResultType.Count;
        private const int _kQualityCount = (int)SimEngine.HitQualityTypes.Count;
        private const int _kWinnerCount = (int)SimEngine.HitCheckWinner.Count;

        // Quality weights [winner][quality].
        private static readonly int[][] _kQualityWeights =
        {
            new int[] { 250, 400, 350 },  // Pitcher
            new int[] { 300, 450, 250 },  // Batter
        };

        // Result weights [category][winner][quality][result] in the order of HitResultType:
        // Single, Double, Triple, HomeRun, FoulOut, FlyOut, LineOut, DoublePlay, TriplePlay, Walk,
        // StrikeOut, Out.
        private static readonly int[][][][] _kResultWeights =
        {
            // No runners on base.
            new int[][][]
            {
                new int[][]
                {
                    new int[] { 0, 0, 0, 0, 100, 250, 100, 0, 0, 0, 200, 350 },
                    new int[] { 0, 0, 0, 0, 50, 200, 0, 0, 0, 0, 450, 300 },
                    new int[] { 0, 0, 0, 0, 0, 100, 0, 0, 0, 0, 700, 200 },
                },
                new int[][]
                {
                    new int[] { 400, 30, 0, 0, 0, 170, 100, 0, 0, 250, 0, 50 },
                    new int[] { 450, 120, 10, 40, 0, 100, 130, 0, 0, 150, 0, 0 },
                    new int[] { 300, 200, 30, 200, 0, 100, 100, 0, 0, 70, 0, 0 },
                },
            },
            // Runners on base: some outs become double plays, rarely a triple play.
            new int[][][]
            {
                new int[][]
                {
                    new int[] { 0, 0, 0, 0, 100, 250, 100, 150, 1, 0, 200, 199 },
                    new int[] { 0, 0, 0, 0, 50, 200, 0, 100, 0, 0, 450, 200 },
                    new int[] { 0, 0, 0, 0, 0, 100, 0, 50, 0, 0, 700, 150 },
                },
                new int[][]
                {
                    new int[] { 400, 30, 0, 0, 0, 170, 100, 0, 0, 250, 0, 50 },
                    new int[] { 450, 120, 10, 40, 0, 100, 130, 0, 0, 150, 0, 0 },
                    new int[] { 300, 200, 30, 200, 0, 100, 100, 0, 0, 70, 0, 0 },
                },
            },
        };

        private int[][] _qualityModifiers;
        private int[][][] _resultModifiers;

        public SimEngineHitTable()
        {
            _qualityModifiers = new int[_kWinnerCount][];
            _resultModifiers = new int[_kWinnerCount][][];
            for (int winner = 0; winner < _kWinnerCount; ++winner)
            {
                _qualityModifiers[winner] = new int[_kQualityCount];
                _resultModifiers[winner] = new int[_kQualityCount][];
                for (int quality = 0; quality < _kQualityCount; ++quality)
                {
                    _resultModifiers[winner][quality] = new int[_kResultCount];
                }
            }
        }

        /// <summary>
        /// True when the batter won the last hit check.
        /// </summary>
        public bool BatterWonLastCheck { get; private set; }

        public void PrepareForGame(SimDataContext simData)
        {
            ClearWeightModifiers(true, true);
            BatterWonLastCheck = false;
        }

        public void AddQualityWeightModifier(bool isBatter, SimEngine.HitQualityTypes quality, int amount)
        {
            _qualityModifiers[Winner(isBatter)][(int)quality] += amount;
        }

        public void AddResultWeightModifier(bool isBatter, SimEngine.HitQualityTypes quality, SimEngine.HitResultType result, int amount)
        {
            _resultModifiers[Winner(isBatter)][(int)quality][(int)result] += amount;
        }

        public void ClearWeightModifiers(bool clearBatter, bool clearPitcher)
        {
            if (clearBatter)
            {
                Clear((int)SimEngine.HitCheckWinner.Batter);
            }
            if (clearPitcher)
            {
                Clear((int)SimEngine.HitCheckWinner.Pitcher);
            }
        }

        public SimEngine.HitResultType GetHitResult(int batterHitCheckNum, int pitcherHitCheckNum, bool runnersOnBase)
        {
            int batter = System.Math.Max(batterHitCheckNum, 1);
            int pitcher = System.Math.Max(pitcherHitCheckNum, 1);
            BatterWonLastCheck = UnityEngine.Random.Range(0, batter + pitcher) < batter;

            int winner = Winner(BatterWonLastCheck);
            int category = (int)(runnersOnBase ? SimEngine.HitCheckCategories.HitInfoWithRunners : SimEngine.HitCheckCategories.HitInfoNoRunners);

            int[] qualityWeights = new int[_kQualityCount];
            for (int i = 0; i < _kQualityCount; ++i)
            {
                qualityWeights[i] = _kQualityWeights[winner][i] + _qualityModifiers[winner][i];
            }
            int quality = Pick(qualityWeights);

            int[] resultWeights = new int[_kResultCount];
            for (int i = 0; i < _kResultCount; ++i)
            {
                resultWeights[i] = _kResultWeights[category][winner][quality][i] + _resultModifiers[winner][quality][i];
            }
            SimEngine.HitResultType result = (SimEngine.HitResultType)Pick(resultWeights);

            if (SimEngine.SimLog != null && ManagerSingleton<GlobalData>.Instance.SimDataContext.DisplaySimHitResultInfo)
            {
                SimEngine.SimLog += "@@@ Hit check winner: " + (SimEngine.HitCheckWinner)winner + " quality: " + (SimEngine.HitQualityTypes)quality + " result: " + result + "\n";
            }
            return result;
        }

        private static int Winner(bool isBatter)
        {
            return (int)(isBatter ? SimEngine.HitCheckWinner.Batter : SimEngine.HitCheckWinner.Pitcher);
        }

        private void Clear(int winner)
        {
            for (int quality = 0; quality < _kQualityCount; ++quality)
            {
                _qualityModifiers[winner][quality] = 0;
                for (int result = 0; result < _kResultCount; ++result)
                {
                    _resultModifiers[winner][quality][result] = 0;
                }
            }
        }

        /// <summary>
        /// An index drawn in proportion to the weights; negative weights count as zero, and all
        /// zero weights give the last index.
        /// </summary>
        private static int Pick(int[] weights)
        {
            int total = 0;
            foreach (int weight in weights)
            {
                total += System.Math.Max(weight, 0);
            }
            if (total <= 0)
            {
                return weights.Length - 1;
            }

            int roll = UnityEngine.Random.Range(0, total);
            for (int i = 0; i < weights.Length; ++i)
            {
                int weight = System.Math.Max(weights[i], 0);
                if (roll < weight)
                {
                    return i;
                }
                roll -= weight;
            }
            return weights.Length - 1;
        }
    }
}
