using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in and the game's singletons are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    internal static class TestSetup
    {
        /// <summary>
        /// Before any test: the game's data folder is a temp folder, never the user's, including for the
        /// paths the game fixes once per process on first use.
        /// </summary>
        [ModuleInitializer]
        internal static void UseTempDataFolder()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "gametests-" + Guid.NewGuid().ToString("N")));
        }
    }
}
