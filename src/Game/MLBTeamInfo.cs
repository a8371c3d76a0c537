using UnityEngine;

namespace Game
{
    /// <summary>
    /// A club's names, league placement, park and colours.
    /// </summary>
    public class MLBTeamInfo : TeamInfo_Static
    {
        public string City { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
        public eLeague League { get; set; }
        public eDivision Division { get; set; }

        /// <summary>
        /// Whether games in this club's park use the designated hitter.
        /// </summary>
        public bool UsesDH { get; set; }

        /// <summary>
        /// The park the club plays home games in, named by the club that owns it.
        /// </summary>
        public eTeam Stadium { get; set; }
        public string StadiumName { get; set; }

        public Color Color { get; set; }
        public Color BattingGloveColor { get; set; }
        public Color BattingHelmetColor { get; set; }

        /// <summary>
        /// The full-body uniform texture, from Resources "Uniforms/&lt;uniform&gt;"; null when the
        /// art is not there.
        /// </summary>
        public Texture2D LoadFullBody(eUniform uniform)
        {
            return Resources.Load<Texture2D>("Uniforms/" + uniform);
        }
    }
}
