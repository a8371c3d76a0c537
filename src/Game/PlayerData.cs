using System;

namespace Game
{
    /// <summary>
    /// One player of a roster: identity, looks, handedness and the three sets of game attributes.
    /// The same instance is shared by every team and lineup that lists the player's id.
    /// </summary>
    [Serializable]
    public class PlayerData
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public eTeam Team { get; set; }
        public eRBITeamPosition NaturalPosition { get; set; }
        public int Number { get; set; }
        public eHandedness BatSide { get; set; }
        public eHandedness ThrowSide { get; set; }

        /// <summary>
        /// Height in inches, weight in pounds.
        /// </summary>
        public int Height { get; set; }
        public int Weight { get; set; }
        public int BodySize { get; set; }

        public string BirthCity { get; set; }
        public string BirthState { get; set; }
        public string BirthCountry { get; set; }

        public eSkinTone SkinTone { get; set; }
        public eHairType HairType { get; set; }
        public eHairColor HairColor { get; set; }
        public eFacialHairType FacialHairType { get; set; }

        public eBattingHeight BattingHeight { get; set; }
        public eBattingStance BattingStance { get; set; }
        public ePitchingArmSlot PitchingArmSlot { get; set; }
        public ePitchingWindup PitchingWindup { get; set; }

        public BattingStats BattingStats { get; set; }
        public PitchingStats PitchingStats { get; set; }
        public FieldingStats FieldingStats { get; set; }
    }
}
