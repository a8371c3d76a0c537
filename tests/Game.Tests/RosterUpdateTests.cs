/*
 * Drives the roster update end to end against a local HTTP server. Each test boots the harness
 * with a data folder under the temp path and starts a RosterServer. The server serves a version
 * file and an archive that VersionFile and Archive build byte by byte. Point aims the game's
 * RosterUpdateSettings at the server, and RunUpdate runs a RosterUpdateTask frame by frame until
 * its static OnResult event reports. The outcome tuple, the paths the server saw, the roster file
 * left in the data folder and the player lists then show what the task took or refused. Two tests
 * go through the menus instead, pressing Start and Select against the same server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using GameFramework.Hash;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The roster update as the menus run it (RosterUpdateTask through Engine.RunFrame), against a
    /// roster server on 127.0.0.1 that the RosterUpdateSettings asset points at.
    /// </summary>
    public class RosterUpdateTests : HarnessTest
    {
        /// <summary>
        /// The format version that Point writes into the settings and that the built files carry; a
        /// version file with kFormat + 1 is the "other format" case.
        /// </summary>
        private const int kFormat = 1;
        /// <summary>
        /// Path stored in the archive's one file table entry; Archive writes it as ASCII into a
        /// zero-filled buffer of kRelativePathLength bytes.
        /// </summary>
        private const string kTeamInfo = "TeamAssets/CurrentTeams/CurrentTeamInfo.unity3d";

        [Fact]
        public void TheServersNewerRosterIsDownloadedValidatedWrittenAndLoaded()
        {
            Engine.Reset();
            Boot();
            // Player 101's first name is changed in the shipped roster text, so a loaded download
            // is told apart from the original roster by that one field.
            string rosters = Resources.Load<TextAsset>("Rosters/OriginalRosters").text.Replace("P|101|Ruben|", "P|101|Newman|");
            // Archive and version file both say version 7, so the server's roster is newer than no
            // local roster at all.
            byte[] archive = Archive(7, kFormat, rosters);
            using (RosterServer server = new RosterServer(VersionFile(7, kFormat), archive))
            {
                Point(server.Address);
                Listener listener = new Listener();
                var outcome = RunUpdate(listener);
                // The tuple is (result, error, valid, version) as RunUpdate returns it: updated,
                // no error, the written file valid, version 7.
                Assert.Equal((eRosterUpdateResult.RosterUpdated, eRosterUpdateError.None, true, 7), outcome);
                // No roster file exists yet in the fresh data folder, so the listener is asked
                // exactly once, with NoLocalRoster.
                Assert.Equal(new[] { eRosterUpdateReason.NoLocalRoster }, listener.Asked);
                // The version file is fetched first and the archive only after the listener's yes.
                Assert.Equal(new[] { "/rbiball-client-bundles-dev/Android/Version.rtcheck", "/rbiball-client-bundles-dev/Android/UpdatedRoster.archive" }, server.Requests);
                // The roster file on disk is the served archive byte for byte.
                Assert.Equal(archive, File.ReadAllBytes(Path.Combine(Application.persistentDataPath, RosterUpdateTask.kRosterFileName)));
                SimulationDataManager data = ManagerSingleton<SimulationDataManager>.Instance;
                // The current roster has the changed name while the original roster keeps the
                // shipped one, so only the current list was replaced.
                Assert.Equal("Newman", data.GetPlayerList(eRosterType.Current).GetPlayer(101).FirstName);
                Assert.Equal("Ruben", data.GetPlayerList(eRosterType.Original).GetPlayer(101).FirstName);
                Assert.True(data.RBITeamListUpdated.RBITeams[(int)eTeam.Arizona].Validate());

                // The next check reads the written roster back, validates it and finds it current.
                Assert.Equal((eRosterUpdateResult.NoUpdateNeeded, eRosterUpdateError.None, true, 7), RunUpdate(listener));
                // The second run fetches only the version file: two requests from the first run
                // plus one gives 3.
                Assert.Equal(3, server.Requests.Count);
            }
        }

        /// <summary>
        /// The start's boot, its data folder the one the roster task keeps (see Boot); Start, and yes
        /// to the roster server's newer roster: the popup says it is downloaded.
        /// </summary>
        private static void BootAndDownloadFromTheTopMenu()
        {
            Engine.Reset();
            // kRosterUpdateDirectory is read here before GAME_DATA_PATH is set, so it is the path
            // the task already fixed for the process. The environment variable and Harness.DataDir
            // are then set to that same folder, so the program's saves and the roster file share
            // it.
            string dataDir = RosterUpdateTask.kRosterUpdateDirectory.TrimEnd('/');
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataDir);
            // Harness.DataDir is set through reflection on its static property rather than through
            // Harness.Boot, because Program.Boot does the booting here.
            typeof(Harness).GetProperty("DataDir").SetValue(null, dataDir);
            Program.Boot();
            // The server offers version 7 with the unchanged roster text.
            using (RosterServer server = new RosterServer(VersionFile(7, kFormat), Archive(7, kFormat, Resources.Load<TextAsset>("Rosters/OriginalRosters").text)))
            {
                Point(server.Address);
                // Point comes before Start, because the roster check that Start triggers reads the
                // server address from the settings.
                Program.Press("Start");
                Program.Settle();
                Assert.Contains("Updated rosters are available. Do you want to download them now?", Program.Labels());
                // Select answers the popup's question with yes, and the next popup reports the
                // download date.
                Program.Press("Select");
                Program.Settle();
                Assert.Contains(Program.Labels(), l => l.StartsWith("Rosters updated on "));
            }
        }

        [Fact]
        public void ARosterDownloadedFromTheTopMenuIsListedAtOnce()
        {
            BootAndDownloadFromTheTopMenu();
            // OK opens the load list, which lists the roster just downloaded.
            Program.Press("Select");
            Program.Settle();
            Assert.Equal("eManageRosterListLoadDeleteContext", Program.CurrentContexts());
            Assert.Contains("Updated Rosters", Program.Labels());
        }

        [Fact]
        public void TheRosterDownloadDateOutlastsTheStartsQuit()
        {
            BootAndDownloadFromTheTopMenu();
            // The download date is kept in PlayerPrefs under RosterDownloadDate, and the next
            // start must show that same value.
            string date = PlayerPrefs.GetString("RosterDownloadDate");
            // Quitting through the program's own command loop ends the start as a player would.
            Program.Play(new StringReader("quit"));
            // The next start (no roster server now): the load list shows the download's date again.
            Engine.Reset();
            Program.Boot();
            // Buttons from the top menu to the roster load list, the same list that
            // ARosterDownloadedFromTheTopMenuIsListedAtOnce reaches right after a download.
            MenuTests.Go("Start", "Select", "Down", "Select", "RightBumper");
            Assert.Equal("eManageRosterListLoadDeleteContext", Program.CurrentContexts());
            // In the load list the label after "Updated Rosters" is that roster's date.
            Assert.Equal(date, Program.Labels()[Program.Labels().IndexOf("Updated Rosters") + 1]);
        }

        [Theory]
        [InlineData("version checksum", eRosterUpdateResult.Error, eRosterUpdateError.VersionFileInvalid)]
        [InlineData("archive checksum", eRosterUpdateResult.Error, eRosterUpdateError.RosterFileInvalid)]
        [InlineData("no archive", eRosterUpdateResult.Error, eRosterUpdateError.RosterFileDownloadFailed)]
        [InlineData("other format", eRosterUpdateResult.IncompatibleRoster, eRosterUpdateError.None)]
        [InlineData("same version", eRosterUpdateResult.NoUpdateNeeded, eRosterUpdateError.None)]
        public void AServerRosterThatIsDamagedIncompatibleOrNotNewerIsNotTaken(string serverState, eRosterUpdateResult result, eRosterUpdateError error)
        {
            Engine.Reset();
            Boot();
            string local = Path.Combine(Application.persistentDataPath, RosterUpdateTask.kRosterFileName);
            byte[] localArchive = Archive(7, kFormat, "local");
            // Only "same version" has a local roster file, at version 7.
            if (serverState == "same version")
            {
                File.WriteAllBytes(local, localArchive);
            }
            // The server's version is 7 for "same version" (equal to the local roster, so no
            // update) and 8 otherwise. "other format" carries kFormat + 1 = 2 against the
            // settings' 1.
            byte[] version = VersionFile(serverState == "same version" ? 7 : 8, serverState == "other format" ? kFormat + 1 : kFormat);
            byte[] archive = Archive(8, kFormat, "server");
            if (serverState == "version checksum")
            {
                // One bit at byte 8 is flipped after the checksum was computed, so the stored
                // checksum and the bytes no longer agree.
                version[8] ^= 1;
            }
            else if (serverState == "archive checksum")
            {
                // The last byte belongs to the file content, so the content's checksum in the
                // archive no longer matches.
                archive[archive.Length - 1] ^= 1;
            }
            // A null archive makes the server answer 404 for UpdatedRoster.archive while the
            // version file still succeeds.
            using (RosterServer server = new RosterServer(version, serverState == "no archive" ? null : archive))
            {
                Point(server.Address);
                // With a null listener no question can be asked, and RunUpdate passes false as the
                // task's second argument.
                var outcome = RunUpdate(null);
                Assert.Equal(result, outcome.Result);
                Assert.Equal(error, outcome.Error);
            }
            // Only the "same version" local file may remain, unchanged; in every other case no
            // roster file may have been written.
            Assert.Equal(serverState == "same version" ? localArchive : null, File.Exists(local) ? File.ReadAllBytes(local) : null);
        }

        [Theory]
        [InlineData("closed port")]
        [InlineData("no address")]
        public void WithNoRosterServerTheUpdateFailsAndTheShippedRostersStay(string server)
        {
            Engine.Reset();
            Boot();
            // FreePort returns a port nobody listens on after the probe stops, so the connection
            // is refused; the empty address gives no server at all. Both must end the same way.
            Point(server == "closed port" ? "127.0.0.1:" + FreePort() : "");
            var outcome = RunUpdate(new Listener());
            // Failing on the version file leaves valid false and reports
            // kInvalidLocalRosterVersion.
            Assert.Equal((eRosterUpdateResult.Error, eRosterUpdateError.VersionFileDownloadFailed, false, RosterUpdateTask.kInvalidLocalRosterVersion), outcome);
            Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, RosterUpdateTask.kRosterFileName)));
            // The current roster is still the shipped one, with player 101's shipped first name.
            Assert.Equal("Ruben", ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(eRosterType.Current).GetPlayer(101).FirstName);
        }

        /// <summary>
        /// The roster task keeps the data path it first saw for the whole process, as on a device,
        /// so the test's data folder is that one (under the temp folder).
        /// </summary>
        private static void Boot()
        {
            // A fresh temp folder per call only takes effect if no earlier test in the process has
            // already fixed the roster directory.
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "rosterupdate-" + Guid.NewGuid().ToString("N")));
            string dataDir = RosterUpdateTask.kRosterUpdateDirectory.TrimEnd('/');
            // Holds either way, because every Boot in this class starts under the temp path, so
            // the tests never write into a real data folder.
            Assert.StartsWith(Path.GetTempPath(), dataDir);
            // The harness data folder is the roster task's folder, so files the task writes are
            // where Application.persistentDataPath points.
            Harness.Boot(dataDir: dataDir);
        }

        /// <summary>
        /// Points the settings asset at the internal roster server with the given address.
        /// </summary>
        private static void Point(string address)
        {
            // FromJsonOverwrite changes only the three named fields and leaves the other settings
            // as loaded; the address goes in unescaped and may be empty.
            JsonUtility.FromJsonOverwrite("{ \"_rosterServer\": \"Internal\", \"_internalServerAddress\": \"" + address + "\", \"_rosterFormatVersion\": " + kFormat + " }",
                ManagerSingleton<GlobalData>.Instance.RosterUpdateSettings);
        }

        /// <summary>
        /// Runs one RosterUpdateTask to completion and returns what its OnResult event reported.
        /// </summary>
        private static (eRosterUpdateResult Result, eRosterUpdateError Error, bool Valid, int Version) RunUpdate(IRosterUpdateListener listener)
        {
            (eRosterUpdateResult, eRosterUpdateError, bool, int)? outcome = null;
            // The handler keeps four of the six reported values; device and sizeKB are dropped.
            RosterUpdateTask.OnRosterResultHandler onResult = (result, error, valid, device, version, sizeKB) => outcome = (result, error, valid, version);
            RosterUpdateTask.OnResult += onResult;
            try
            {
                // The second argument is true exactly when a listener was given.
                RosterUpdateTask task = new RosterUpdateTask(listener, listener != null);
                // The deadline of 20 seconds bounds the loop if the task never leaves Running.
                DateTime deadline = DateTime.UtcNow.AddSeconds(20);
                GameFramework.Task.Status status;
                // Execute runs once per frame; Engine.RunFrame pumps the engine, and the short
                // sleep gives the server thread time to answer.
                while ((status = task.Execute(Time.deltaTime)) == GameFramework.Task.Status.Running && DateTime.UtcNow < deadline)
                {
                    Engine.RunFrame();
                    System.Threading.Thread.Sleep(1);
                }
                // A loop stopped by the deadline leaves status Running, so a timeout fails here.
                Assert.Equal(GameFramework.Task.Status.Succeeded, status);
            }
            finally
            {
                // OnResult is static, so the handler is removed even on failure; otherwise later
                // runs would also write into this closure.
                RosterUpdateTask.OnResult -= onResult;
            }
            // Succeeded alone is not enough: the task must also have raised OnResult.
            Assert.NotNull(outcome);
            return outcome.Value;
        }

        /// <summary>
        /// Version.rtcheck: the checksum of what follows, the roster version, the format version.
        /// </summary>
        private static byte[] VersionFile(int version, int format)
        {
            // The body is the roster version then the format version, each as BitConverter's four
            // bytes of an int.
            byte[] body = BitConverter.GetBytes(version).Concat(BitConverter.GetBytes(format)).ToArray();
            // Jenkins96's hash of the body goes in front, so any change to the body after this
            // point breaks the check.
            return BitConverter.GetBytes(Jenkins96.ComputeHash(body)).Concat(body).ToArray();
        }

        /// <summary>
        /// An archive in the game's layout (header hash, version, format, file table, then each file
        /// as its checksum and bytes) holding the team info bundle with the given roster text.
        /// </summary>
        private static byte[] Archive(int version, int format, string rosters)
        {
            byte[] content = Encoding.UTF8.GetBytes(rosters);
            byte[] path = new byte[global::Archive.kRelativePathLength];
            Encoding.ASCII.GetBytes(kTeamInfo).CopyTo(path, 0);
            // Five ints make the table, each four bytes: version, format, the file count 1,
            // GetHeaderSize(1) and the content length. The padded path follows them.
            byte[] table = new[] { version, format, 1, global::Archive.GetHeaderSize(1), content.Length }.SelectMany(BitConverter.GetBytes).Concat(path).ToArray();
            // Layout: hash of the table, the table, hash of the content, the content.
            return BitConverter.GetBytes(Jenkins96.ComputeHash(table)).Concat(table).Concat(BitConverter.GetBytes(Jenkins96.ComputeHash(content))).Concat(content).ToArray();
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free loopback port; the probe is stopped at once so
            // the caller can bind it or leave it closed.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Answers IRosterUpdateListener as a menu would, with "yes" to the update question.
        /// </summary>
        private sealed class Listener : IRosterUpdateListener
        {
            /// <summary>
            /// Each reason the task asked about, in order.
            /// </summary>
            public readonly List<eRosterUpdateReason> Asked = new List<eRosterUpdateReason>();

            public void AskPermissionRosterUpdate(eRosterUpdateReason reason, Action<bool> userResponseCallback)
            {
                Asked.Add(reason);
                // The callback runs synchronously inside the task's question, so the task goes on
                // at once without a frame of waiting.
                userResponseCallback(true);
            }

            public void OnRosterDownloadStart(DownloadFileTask downloadTask) { }
            public void OnVersionVerificationStart(DownloadFileTask downloadTask) { }
            public void OnDownloadTaskEnd() { }
        }

        /// <summary>
        /// Serves Version.rtcheck and UpdatedRoster.archive (404 when null) on 127.0.0.1.
        /// </summary>
        private sealed class RosterServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();

            public RosterServer(byte[] versionFile, byte[] archive)
            {
                // Each server gets its own free port, so the address Point writes is unique to
                // this server.
                Address = "127.0.0.1:" + FreePort();
                _listener.Prefixes.Add("http://" + Address + "/");
                _listener.Start();
                // The serve loop runs on a pool thread; GetContext blocks until a request arrives.
                System.Threading.Tasks.Task.Run(() =>
                {
                    while (_listener.IsListening)
                    {
                        try
                        {
                            HttpListenerContext context = _listener.GetContext();
                            string path = context.Request.Url.AbsolutePath;
                            // The loop adds to Requests from the server thread, so the add is done
                            // under the list's lock.
                            lock (Requests)
                            {
                                Requests.Add(path);
                            }
                            // The file is chosen by the path's last segment, whatever folders come
                            // before it; any other path gets null and so a 404.
                            byte[] body = path.EndsWith("/" + RosterUpdateTask.kVersionFileName) ? versionFile
                                : path.EndsWith("/" + RosterUpdateTask.kRosterFileName) ? archive : null;
                            context.Response.StatusCode = body == null ? 404 : 200;
                            if (body != null)
                            {
                                context.Response.OutputStream.Write(body, 0, body.Length);
                            }
                            context.Response.Close();
                        }
                        catch (Exception)
                        {
                            // After Dispose closes the listener, GetContext throws, and the loop
                            // ends here; any other failure also ends serving.
                            return;
                        }
                    }
                });
            }

            public string Address { get; private set; }

            public List<string> Requests { get; } = new List<string>();

            public void Dispose()
            {
                // Close stops the listener and so ends the serve loop through its exception path.
                _listener.Close();
            }
        }
    }
}
