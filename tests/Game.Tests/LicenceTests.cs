using System.IO;
using GameFramework;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Trial and licence state: the game starts in trial mode and stays there (no saves) until
    /// the store reports a purchase, which only a test's own call makes here.
    /// </summary>
    public class LicenceTests : HarnessTest
    {
        [Fact]
        public void TrialStaysOnWithoutSavesUntilTheFullVersionIsBought()
        {
            GlobalData globalData = Harness.Boot();
            GameContentAcessibilityManager licence = Singleton<GameContentAcessibilityManager>.Instance;
            licence.UpdateUnlockableContentStatus();
            Engine.RunFrames(60);
            Assert.True(licence.IsUnlockableContentCheckCompleted());
            Assert.True(licence.IsTrialMode);
            Assert.False(Session.IsSaveAllowed);
            Assert.Null(Harness.MainUser.SaveFileGameProgress);
            Harness.NewFranchise(eSeasonType.Short, eTeam.Texas);
            Harness.MainUser.SaveGameProgressData();
            Engine.RunFrames(10);
            Assert.False(Directory.Exists(Path.Combine(Harness.DataDir, GameIdentifier.kGameIdentifier)));

            licence.ShowContentInStore(Device.UnityInputDevice1, eUnlockableContentType.FullVersion);
            Assert.False(licence.IsTrialMode);
            Assert.True(Session.IsSaveAllowed);
            Assert.False(licence.IsContentUnlocked(eUnlockableContentType.AlumniDLC));
        }
    }
}
