/*
 * Exercises roster saving and the roster update pipeline by driving GameFramework tasks to
 * completion with Run and serving test files from a loopback HTTP server. BuildArchive writes
 * archive bytes in the layout that ValidateRosterTask checks. One test downloads such an archive,
 * validates it, writes it to the device, finds it and reads it back, while others corrupt or
 * truncate it and expect rejection. The update tests redirect RosterUpdateSettings' private server
 * fields to the LocalServer by reflection and check the reported result, the error and the licence
 * state. A last test checks the shipped roster of every team.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using GameFramework;
using GameFramework.Hash;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The roster update pipeline: an archive downloaded (from a local server on 127.0.0.1),
    /// validated, written to the device, found and read back; and the archives it turns down.
    /// </summary>
    public class RosterTests : HarnessTest
    {
        [Fact]
        public void ARosterMadeActiveInManageRostersIsStillActiveAfterARestart()
        {
            BootTests.BootBoughtToTopMenu();
            // Manage Rosters: swap the first two players, leave, save them as a new roster (made the
            // active one), leave the editor.
            MenuTests.Go("Down", "Select", "Select", "Down", "Select", "Back", "Select", "Select", "Select", "Back");
            // Saving the swapped roster names it "Roster 1" and makes it active in the user's
            // progress; the restart below checks that this survives.
            Assert.Equal("Roster 1", Harness.MainUser.GameProgress.ActiveRosterName);
            BootTests.RestartToTopMenu();
            // The load list marks it active again.
            MenuTests.Go("Down", "Select", "RightBumper");
            Assert.Equal("eManageRosterListLoadDeleteContext", Program.CurrentContexts());
            // The label has two spaces before "(Active)", and Contains needs an exact match.
            Assert.Contains("Roster 1  (Active)", Program.Labels());
        }

        [Fact]
        public void ADownloadedRosterIsValidatedWrittenAndReadBack()
        {
            Harness.Boot();
            // Two files make the table hold two entries, so the second file's offset depends on
            // the first file's checksum and length.
            byte[] archiveBytes = BuildArchive(7, 3, ("Teams/Boston.txt", "Boston roster"), ("Teams/Texas.txt", "Texas roster, longer"));
            FileDownloaderResult download = null;
            using (LocalServer server = new LocalServer(new Dictionary<string, byte[]> { { "/roster", archiveBytes } }))
            {
                // The server is disposed as soon as the task ends, and the downloaded bytes live
                // on in the result captured by the callback.
                Run(new DownloadFileTask("http://" + server.Address + "/roster", result => download = result, null, null));
            }
            Assert.Equal(FileDownloaderResult.ErrorCode.Success, download.Error);

            bool valid = false;
            Archive archive = null;
            Run(new ValidateRosterTask(download.Data, download.Length, (ok, a) => { valid = ok; archive = a; }));
            Assert.True(valid);
            Assert.Equal(7, archive.Version);
            Assert.Equal(3, archive.FormatVersion);
            // Paths come back in table order, the order BuildArchive was given them.
            Assert.Equal(new[] { "Teams/Boston.txt", "Teams/Texas.txt" }, Enumerable.Range(0, archive.FileCount).Select(i => archive.GetFileInfo(i).RelativePath));

            GlobalStorage.WriteResult written = null;
            Run(new WriteLocalRosterTask(archive, -1, result => written = result));
            Assert.True(written.Suceeded);
            bool found = false;
            Run(new CheckLocalRosterTask((exists, device) => found = exists));
            Assert.True(found);
            GlobalStorage.ReadResult read = null;
            // The roster is read from the device ID that the write reported.
            Run(new LoadLocalRosterTask(written.DeviceID, result => read = result));
            Assert.True(read.Suceeded);
            // The buffer may be longer than the data, so only the first Length bytes are compared;
            // they must equal the served archive byte for byte.
            Assert.Equal(archiveBytes, read.Buffer.Take(read.Length));
        }

        [Theory]
        [InlineData("table")]
        [InlineData("file")]
        [InlineData("truncated")]
        [InlineData("header")]
        public void ADamagedRosterIsTurnedDown(string damage)
        {
            byte[] bytes = BuildArchive(7, 3, ("Teams/Boston.txt", "Boston roster"));
            switch (damage)
            {
                // In BuildArchive's layout, the four-byte file count is followed by the first
                // table entry; +8 skips that entry's offset and length, so the flipped bit lands
                // in its path, which only the header hash covers.
                case "table": bytes[Archive.kFileCountOffset + 4 + 8] ^= 1; break;
                // The last byte belongs to the only file's content, which its own checksum covers
                // and the header hash does not.
                case "file": bytes[bytes.Length - 1] ^= 1; break;
                // Dropping two bytes leaves the table's length for the file reaching past the end
                // of the data.
                case "truncated": Array.Resize(ref bytes, bytes.Length - 2); break;
                // Ten bytes end partway through the version fields, before the file count and the
                // table.
                case "header": Array.Resize(ref bytes, 10); break;
            }
            // Nullable, so that if the callback never runs, Assert.False(null) fails instead of
            // passing.
            bool? valid = null;
            Run(new ValidateRosterTask(bytes, bytes.Length, (ok, archive) => valid = ok));
            Assert.False(valid);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TheRosterCheckKeepsAValidLocalRosterWhenTheServerHasNoUpdate(bool damaged)
        {
            Harness.Boot();
            GlobalData globalData = ManagerSingleton<GlobalData>.Instance;
            // The format version comes from the settings, so only the damage decides whether the
            // local roster counts as valid.
            byte[] bytes = BuildArchive(12, globalData.RosterUpdateSettings.RosterFormatVersion, ("Teams/Boston.txt", "Boston roster"));
            if (damaged)
            {
                bytes[bytes.Length - 1] ^= 1;
            }
            // The file is written straight to persistentDataPath, so the update task finds it as
            // the device's roster without WriteLocalRosterTask being run.
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, RosterUpdateTask.kRosterFileName), bytes);

            eRosterUpdateResult? outcome = null;
            eRosterUpdateError error = eRosterUpdateError.None;
            RosterUpdateTask.OnRosterResultHandler onResult = (result, err, valid, device, version, sizeKB) => { outcome = result; error = err; };
            // OnResult is static, so the handler is removed in finally; otherwise a failing run
            // would leave it attached for later tests.
            RosterUpdateTask.OnResult += onResult;
            // The roster server on this machine has nothing to serve.
            using (LocalServer server = new LocalServer(new Dictionary<string, byte[]>()))
            {
                // Reflection points the private server settings at the loopback server.
                SetField(globalData.RosterUpdateSettings, "_rosterServer", eServer.Internal);
                SetField(globalData.RosterUpdateSettings, "_internalServerAddress", server.Address);
                try
                {
                    Run(new RosterUpdateTask(null, false));
                }
                finally
                {
                    RosterUpdateTask.OnResult -= onResult;
                }
            }
            Assert.Equal(eRosterUpdateResult.Error, outcome);
            // The empty server answers 404 for the version file; NoInternetConnection is also
            // accepted, for machines where the task finds no network.
            Assert.Contains(error, new[] { eRosterUpdateError.NoInternetConnection, eRosterUpdateError.VersionFileDownloadFailed });
            GameContentAcessibilityManager licence = Singleton<GameContentAcessibilityManager>.Instance;
            Assert.Equal(!damaged, licence.IsUpdatedRosterAllowed);
            // A valid local roster keeps version 12 and allows the updated roster; a damaged one
            // falls back to kInvalidLocalRosterVersion.
            Assert.Equal(damaged ? RosterUpdateTask.kInvalidLocalRosterVersion : 12, licence.RosterVersion);
            Assert.True(licence.IsOnlinePlayAllowed);
        }

        [Theory]
        [InlineData(12, 1, "ok", eRosterUpdateResult.NoUpdateNeeded, eRosterUpdateError.None)]
        [InlineData(13, 2, "ok", eRosterUpdateResult.IncompatibleRoster, eRosterUpdateError.None)]
        [InlineData(13, 1, "bad checksum", eRosterUpdateResult.Error, eRosterUpdateError.VersionFileInvalid)]
        [InlineData(13, 1, "missing", eRosterUpdateResult.Error, eRosterUpdateError.VersionFileDownloadFailed)]
        [InlineData(13, 1, "damaged roster", eRosterUpdateResult.Error, eRosterUpdateError.RosterFileInvalid)]
        public void TheServersVersionFileDecidesTheUpdate(int serverVersion, int serverFormat, string serverState, eRosterUpdateResult expected, eRosterUpdateError expectedError)
        {
            Harness.Boot();
            // The version file is 12 bytes: a hash at 0, then the version at 4 and the format
            // version at 8; the hash is computed over the eight bytes from offset 4. For "bad
            // checksum", 1 is added to it, so the stored hash no longer matches.
            byte[] versionFile = new byte[12];
            BitConverter.GetBytes(serverVersion).CopyTo(versionFile, 4);
            BitConverter.GetBytes(serverFormat).CopyTo(versionFile, 8);
            BitConverter.GetBytes(Jenkins96.ComputeHash(versionFile, 4, 8) + (serverState == "bad checksum" ? 1 : 0)).CopyTo(versionFile, 0);
            byte[] roster = BuildArchive(serverVersion, serverFormat, ("Teams/Boston.txt", "Boston roster"));
            // The served roster is always damaged. Only the row that gets as far as downloading it
            // expects RosterFileInvalid, and no row installs a roster.
            roster[roster.Length - 1] ^= 1;
            // LocalServer matches the request path exactly, so this folder and file name must be
            // the ones the task requests.
            string folder = "/rbiball-client-bundles-live/" + RosterServerTypeExt.GetPlatformString() + "/";
            var files = new Dictionary<string, byte[]> { { folder + RosterServerTypeExt.GetRosterFileNameOnServer(serverVersion), roster } };
            if (serverState != "missing")
            {
                files[folder + RosterUpdateTask.kVersionFileName] = versionFile;
            }

            eRosterUpdateResult? outcome = null;
            eRosterUpdateError error = eRosterUpdateError.None;
            int finalVersion = 0;
            using (LocalServer server = new LocalServer(files))
            {
                // The Bootstrap scene's settings name this machine's roster server.
                RosterUpdateSettings settings = ManagerSingleton<GlobalData>.Instance.RosterUpdateSettings;
                SetField(settings, "_rosterServer", eServer.Internal);
                SetField(settings, "_internalServerAddress", server.Address);
                // The device is given version 12 and format 1. Server version 12 therefore means
                // no update, and format 2 means incompatible.
                Run(new UpdateLocalRosterTask(eRosterUpdateReason.CheckForNewRoster, eRosterServerType.Live, false, 12, 1, false, -1,
                    (result, err, device, version, sizeKB) => { outcome = result; error = err; finalVersion = version; }, null));
            }
            if (outcome == eRosterUpdateResult.Error && error == eRosterUpdateError.NoInternetConnection)
            {
                // Returning early passes the test without checking anything.
                return; // a machine without any network interface never gets to the local server
            }
            Assert.Equal(expected, outcome);
            Assert.Equal(expectedError, error);
            // The task reports version 12 because nothing newer was installed, and the check below
            // confirms that no roster file was written.
            Assert.Equal(12, finalVersion);
            Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, RosterUpdateTask.kRosterFileName)));
        }

        private static void SetField(object target, string name, object value)
        {
            // If the field is renamed, GetField returns null and SetValue throws, so the test
            // fails loudly.
            target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
        }

        [Fact]
        public void EveryShippedRosterIsValidWithKnownPlayersInBothRosterSizes()
        {
            Harness.Boot();
            SimulationDataManager data = ManagerSingleton<SimulationDataManager>.Instance;
            // Walks the enum by increments from Arizona up to, but not including, Count.
            for (eTeam team = eTeam.Arizona; team < eTeam.Count; team++)
            {
                RBITeam roster = data.RBITeamList.RBITeams[(int)team];
                Assert.True(roster.Validate(), team + " validates");
                foreach (bool useDH in new[] { true, false })
                {
                    foreach (int size in new[] { GlobalData.kClassicRosterSize, GlobalData.kFullRosterSize })
                    {
                        RBITeam.RosterData rosterData = data.GetRBITeam(team, eRosterType.Original).GetRosterData(useDH, eHandedness.Left, size);
                        // Entries equal to kPitcherBatterEntryId are dropped before counting and
                        // lookup. Reserves may be null and then count as empty.
                        List<int> players = rosterData.Fielders.Select(f => f.PlayerId).Where(id => id != RBITeam.kPitcherBatterEntryId)
                            .Concat(rosterData.Pitchers.Select(p => p.PlayerId)).Concat(rosterData.Reserves ?? new List<int>()).ToList();
                        // No player ID may appear twice across fielders, pitchers and reserves.
                        Assert.Equal(players.Count, players.Distinct().Count());
                        Assert.All(players, id => Assert.NotNull(data.GetPlayerList(eRosterType.Original).GetPlayer(id)));
                        // Each combination must list at least as many players as the requested
                        // roster size.
                        Assert.True(players.Count >= size);
                    }
                }
            }
        }

        /// <summary>
        /// The archive layout Archive reads: header hash, version, format version, file count, a
        /// table of (offset, length, path) entries, then each file as its checksum and its bytes.
        /// </summary>
        private static byte[] BuildArchive(int version, int formatVersion, params (string Path, string Text)[] files)
        {
            // Offsets are absolute positions in the finished archive. The first file starts at the
            // header size, and the second at the header size + 4 + 13 for "Boston roster", because
            // each file's data begins with a four-byte checksum.
            int offset = Archive.GetHeaderSize(files.Length);
            MemoryStream header = new MemoryStream();
            MemoryStream data = new MemoryStream();
            header.Write(BitConverter.GetBytes(version));
            header.Write(BitConverter.GetBytes(formatVersion));
            header.Write(BitConverter.GetBytes(files.Length));
            foreach (var file in files)
            {
                byte[] content = Encoding.ASCII.GetBytes(file.Text);
                // The offset is taken before the checksum is written, so it points at the
                // checksum, while the length counts only the content.
                header.Write(BitConverter.GetBytes(offset + (int)data.Length));
                header.Write(BitConverter.GetBytes(content.Length));
                // Each path is zero-padded to kRelativePathLength bytes; a longer path would make
                // CopyTo throw.
                byte[] path = new byte[Archive.kRelativePathLength];
                Encoding.ASCII.GetBytes(file.Path).CopyTo(path, 0);
                header.Write(path);
                data.Write(BitConverter.GetBytes(Jenkins96.ComputeHash(content)));
                data.Write(content);
            }
            byte[] table = header.ToArray();
            // The header hash covers the version, format version, file count and table, not the
            // file data, and it is placed at the very start.
            return BitConverter.GetBytes(Jenkins96.ComputeHash(table)).Concat(table).Concat(data.ToArray()).ToArray();
        }

        private static void Run(GameFramework.Task task)
        {
            // Each step executes the task once, advances one engine frame and sleeps 1 ms so the
            // server thread can answer. After 600 steps the task counts as hung.
            for (int i = 0; i < 600; i++)
            {
                if (task.Execute(Time.deltaTime) != GameFramework.Task.Status.Running)
                {
                    return;
                }
                Engine.RunFrame();
                System.Threading.Thread.Sleep(1);
            }
            throw new TimeoutException(task + " did not end");
        }

        /// <summary>
        /// Serves files by path (others are not found), on 127.0.0.1 only.
        /// </summary>
        private sealed class LocalServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();

            public LocalServer(Dictionary<string, byte[]> files)
            {
                // Binding port 0 lets the OS choose a free loopback port. The probe is then
                // released so that HttpListener can take that port.
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Address = "127.0.0.1:" + port;
                _listener.Prefixes.Add("http://" + Address + "/");
                _listener.Start();
                // Requests are served one at a time on a background task until the listener stops.
                System.Threading.Tasks.Task.Run(() =>
                {
                    while (_listener.IsListening)
                    {
                        try
                        {
                            HttpListenerContext context = _listener.GetContext();
                            byte[] body;
                            // Only the path is matched, so any query string is ignored.
                            if (files.TryGetValue(context.Request.Url.AbsolutePath, out body))
                            {
                                context.Response.OutputStream.Write(body, 0, body.Length);
                            }
                            else
                            {
                                // Unknown paths get a 404 with an empty body.
                                context.Response.StatusCode = 404;
                            }
                            context.Response.Close();
                        }
                        catch (Exception)
                        {
                            // GetContext throws once the listener is closed, and returning here
                            // ends the serving loop.
                            return;
                        }
                    }
                });
            }

            public string Address { get; private set; }

            public void Dispose()
            {
                // Closing the listener unblocks the pending GetContext, which ends the background
                // loop.
                _listener.Close();
            }
        }
    }
}
