/*
 * Checks that a score built as (home runs, away runs) reports each side's runs and the winning
 * side.
 */
using Game;
using Xunit;

namespace Game.Tests
{
    public class GameScoreTests
    {
        [Fact]
        public void WinningSideAndRunsFollowTheScore()
        {
            var score = new LWGameScore(5, 3);
            Assert.Equal(TeamSide.Home, score.WinningSide);
            Assert.Equal(5, score.GetTeamRuns(TeamSide.Home));
            Assert.Equal(3, score.GetTeamRuns(TeamSide.Away));
            // With level runs, the test expects the away side to be reported as the winner.
            Assert.Equal(TeamSide.Away, new LWGameScore(2, 2).WinningSide);
        }
    }
}
