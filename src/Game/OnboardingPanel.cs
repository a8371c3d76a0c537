using UnityEngine;

namespace Game
{
    /// <summary>
    /// The in-game controls onboarding panel. It follows the fielding control scheme of the player
    /// on defense; the HUD shows it during play and hides it under the menus.
    /// </summary>
    public class OnboardingPanel : ManagerSingleton<OnboardingPanel>
    {
        [SerializeField]
        private ControlsOnboardingPanel _controlsPanel = null;

        /// <summary>
        /// The fielding control scheme the panel's tips are for.
        /// </summary>
        public eFielderControlScheme ControlScheme { get; private set; }

        public ControlsOnboardingPanel ControlsPanel
        {
            get { return _controlsPanel; }
        }

        /// <summary>
        /// Takes the defense player's current control scheme, after it was changed in the options.
        /// </summary>
        public void ResetControlScheme()
        {
            GlobalData globalData = ManagerSingleton<GlobalData>.Instance;
            ControlScheme = globalData.Session.FindUser(globalData.GameSetup.GetUserDefense().Device).Options.FieldingControlScheme;
        }
    }
}
