/*
 * Holds the serialized playbook collection of the asset and maps the game's defensive positions to
 * the playbook's location names.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Asset holding the defensive playbook: for each ball in play, what every fielder does.
    /// </summary>
    public class DefensivePlaybookContext : ScriptableObject
    {
        /// <summary>
        /// Serialized so the playbook is stored in the asset, and initialized so a new asset starts
        /// with an empty collection instead of none.
        /// </summary>
        [SerializeField]
        private PlaybookCollection _playbookCollection = new PlaybookCollection();

        public PlaybookCollection PlaybookCollection
        {
            get { return _playbookCollection; }
        }

        /// <summary>
        /// The playbook's name for a defensive position.
        /// </summary>
        public static PlayLocation FromDefensePositon(eDefensePosition defensePosition)
        {
            // Each of the nine field positions maps to its own location; for example, ke_Shortstop
            // gives ShortStop. Any other value falls back to Catcher.
            switch (defensePosition)
            {
                case eDefensePosition.ke_Pitcher: return PlayLocation.Pitcher;
                case eDefensePosition.ke_Catcher: return PlayLocation.Catcher;
                case eDefensePosition.ke_FirstBase: return PlayLocation.FirstBase;
                case eDefensePosition.ke_SecondBase: return PlayLocation.SecondBase;
                case eDefensePosition.ke_ThirdBase: return PlayLocation.ThirdBase;
                case eDefensePosition.ke_Shortstop: return PlayLocation.ShortStop;
                case eDefensePosition.ke_LeftField: return PlayLocation.LeftField;
                case eDefensePosition.ke_CenterField: return PlayLocation.CenterField;
                case eDefensePosition.ke_RightField: return PlayLocation.RightField;
                default: return PlayLocation.Catcher;
            }
        }
    }
}
