using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Club information as the rosters ship it: the shared team info plus the newspaper name and
    /// the uniforms the club can wear.
    /// </summary>
    public class CYVERATeamInfo : MLBTeamInfo
    {
        public string NewsPaperName { get; set; }
        public eUniform HomeUniform { get; set; }
        public eUniform AwayUniform { get; set; }
        public List<eUniform> AlternateUniforms { get; set; }

        public CYVERATeamInfo()
        {
            AlternateUniforms = new List<eUniform>();
        }
    }
}
