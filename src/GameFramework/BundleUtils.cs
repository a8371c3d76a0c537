using System.Collections.Generic;
using Game;
using GameFramework.Bundle;

namespace GameFramework
{
    /// <summary>
    /// Which asset bundles each part of the game needs. Scenes are not shipped as bundles, so
    /// the scene sets hold no bundle; team assets are bundles named after the team under
    /// TeamAssets/OriginalTeams/, and the downloaded roster's team info is a bundle inside the
    /// roster archive in global storage.
    /// </summary>
    public static class BundleUtils
    {
        private const string kOriginalTeamsDirectory = "TeamAssets/OriginalTeams/";
        private const string kUpdatedRosterTeamInfo = "TeamAssets/CurrentTeams/CurrentTeamInfo.unity3d";
        private const string kBundleExtension = ".unity3d";

        public static List<BundlePath> GetPersistentAssetsBundles()
        {
            return new List<BundlePath>();
        }

        public static List<BundlePath> GetMainMenuBundles()
        {
            return new List<BundlePath>();
        }

        public static List<BundlePath> GetInGameAssetsBundles(eRosterType homeRosterType, eRosterType awayRosterType)
        {
            return new List<BundlePath>();
        }

        public static BundlePath GetTeamRosterAssetBundle(eTeam team)
        {
            return new BundlePath(kOriginalTeamsDirectory + team + kBundleExtension);
        }

        /// <summary>
        /// The team info bundle of the downloaded roster, read from the roster archive on the
        /// storage device it was written to.
        /// </summary>
        public static BundlePath GetUpdatedRosterTeamInfo()
        {
            return new BundlePath(RosterUpdateTask.kRosterUpdateDirectory + RosterUpdateTask.kRosterFileName, kUpdatedRosterTeamInfo, true,
                Singleton<GameContentAcessibilityManager>.Instance.GetRosterDeviceID());
        }

        public static void DEBUG(string message)
        {
            debug.Log.Bundles(message);
        }
    }
}
