/*
 * Groups static helpers: math and transform utilities, a PID file that records a process id,
 * network and file-system lookups, paired routines that flatten a list into SerializationInfo
 * under numbered keys and rebuild it, and a forced return to the start menu that ends the session,
 * drops the multiplayer connection and closes overlay contexts before requesting the menu
 * transition. The helpers keep no state, except that the PID routines share the fixed path in
 * _pidFile.
 */
using System.Runtime.Serialization;

using GFContextLib;
using GameFramework;
using GameFramework.Profile;

using System.Collections.Generic;
using System;
using System.Net;
using System.Net.Sockets;

using UnityEngine;



namespace Game
{
    public class Utils
    {
        /// <summary>
        /// Fixed path shared by CreatePIDFile, DeletePIDFile and ReadPIDFile.
        /// </summary>
        private static string _pidFile = "Z:/wh40kEC/Builds/_serverPID.txt";

        public enum Faction
        {
            Imperium,
            Chaos
        };

        #region Others function
        /// <summary>
        /// Box-Muller transform: two uniform samples give one standard normal sample, which is
        /// scaled by sigma and shifted by mu.
        /// </summary>
        public static float RandGaussian(float mu, float sigma)
        {
            var u1 = UnityEngine.Random.value; //these are uniform(0,1) random values
            var u2 = UnityEngine.Random.value;
            var randStdNormal = (float)(Math.Sqrt(-2.0f * Math.Log(u1)) *
                              Math.Cos(2.0f * Math.PI * u2)); //random normal(0,1)

            return mu + (float)(randStdNormal * sigma);
        }

        /// <summary>
        /// Eases along a half sine: factor = 0.5 * (sin(ratio * pi - pi / 2) + 1) is 0 at ratio 0,
        /// 0.5 at ratio 0.5 and 1 at ratio 1, and changes slowest near both ends. The ratio is not
        /// clamped, so ratio 2 gives factor 0 again.
        /// </summary>
        public static float Slerp(float from, float to, float ratio)
        {
            var factor = 0.5f * (Mathf.Sin(ratio * Mathf.PI - (float)(Mathf.PI * 0.5f)) + 1.0f);
            return factor * to + (1.0f - factor) * from;
        }

        /// <summary>
        /// Applies the float easing to x and y separately with the same ratio.
        /// </summary>
        public static Vector2 Slerp(Vector2 from, Vector2 to, float ratio)
        {
            return new Vector2(Slerp(from.x, to.x, ratio), Slerp(from.y, to.y, ratio));
        }

        /// <summary>
        /// Depth-first, pre-order search: a transform is checked before its children, and the first
        /// match in child order wins. Returns null when nothing in the subtree has that name.
        /// </summary>
        public static Transform GetTransformByName(String name, Transform transfo)
        {
            if (transfo.name == name)
                return transfo;

            for (int i = 0; i < transfo.childCount; i++)
            {
                var result = GetTransformByName(name, transfo.GetChild(i));

                if (result != null)
                    return result;
            }

            return null;
        }
        #endregion
        #region Social Bubble
        public static bool CanDisplayLeaderboards()
        {
            var main_user = ManagerSingleton<GlobalData>.Instance.Session.MainUser;
            if (!Core.IsUserSignedIn((uint)main_user.Device, true))
                return false;
            return true;
        }
        #endregion
        #region PIDFile
        public static int MyProcessId() { return System.Diagnostics.Process.GetCurrentProcess().Id; }
        public static bool IsMyProcess(int processId) { return Utils.MyProcessId() == processId; }
        /// <summary>
        /// Replaces any existing PID file with one line holding either the given id or, for the
        /// default -1, the current process id.
        /// </summary>
        public static void CreatePIDFile(int processId = -1)
        {
            Utils.DeletePIDFile();
            int pid = processId;
            if (processId == -1)
            {
                var process = System.Diagnostics.Process.GetCurrentProcess();
                pid = process.Id;
            }

            using (System.IO.StreamWriter sw = System.IO.File.CreateText(_pidFile))
            {
                sw.WriteLine(pid.ToString());
            }
        }

        public static void DeletePIDFile() { if (System.IO.FileExt.Exists(_pidFile)) System.IO.File.Delete(_pidFile); }

        /// <summary>
        /// Returns -1 when the file is absent; otherwise it converts the first line, and an empty
        /// file yields 0 because Convert.ToInt32 maps null to 0.
        /// </summary>
        public static int ReadPIDFile()
        {
            int pid = -1;
            if (!System.IO.FileExt.Exists(_pidFile))
                return pid;

            using (System.IO.StreamReader sr = System.IO.File.OpenText(_pidFile))
                pid = Convert.ToInt32(sr.ReadLine());
            return pid;
        }
        #endregion
        #region System.IO
        /// <summary>
        /// Clears only the read-only flag and keeps every other attribute.
        /// </summary>
        public static void MakeWriteable(string file)
        {
            System.IO.FileAttributes attr = System.IO.File.GetAttributes(file);
            if ((attr & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
                System.IO.File.SetAttributes(file, attr & ~System.IO.FileAttributes.ReadOnly);
        }
        #endregion
        #region Network/Sockets
        /// <summary>get ip address of local host</summary>
        public static string GetLocalAddress()
        {
            IPHostEntry host;
            string localIP = "?";

            host = Dns.GetHostEntry(Dns.GetHostName());
            // Each IPv4 address overwrites the previous one, so the last one listed wins; "?"
            // means none was found.
            foreach (IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    localIP = ip.ToString();
                }
            }
            return localIP;
        }
        #endregion
        #region Objects
        /// <summary>
        /// Exactly 1 prints as "1.00". Other values use the ".000" custom format, which drops the
        /// leading zero, so 0.5 prints as ".500".
        /// </summary>
        public static string GetPercentageFormat(float value) { return value == 1.0f ? "1.00" : value.ToString(".000"); }

        /// <summary>
        /// The variable is taken by ref, so a null field is replaced in place and an existing
        /// instance is kept.
        /// </summary>
        public static void InitializeListIfNull<T>(ref List<T> value) { if (value == null) value = new List<T>(); }
        public static void InitializeObjIfNull<T>(ref T value) where T : new() { if (value == null) value = new T(); }

        public static void SetPresenceMenus(uint device)
        {
        }

        public static void SetPresenceIdle(uint device)
        {
        }

        #endregion
        #region Serialization
        /// <summary>
        /// Reads the count under countKey, then each item under itemsKey plus its index (for
        /// example "Item0", "Item1"), always into a new list. The keys must match those used by
        /// InitializeSerializedList.
        /// </summary>
        public static void InitializeDeserializedList<T>(ref System.Runtime.Serialization.SerializationInfo info, ref List<T> list, string countKey, string itemsKey)
        {
            int LCount = info.GetInt32(countKey);
            list = new List<T>();

            for (int i = 0; i < LCount; i++)
            {
                T item = (T)info.GetValue(itemsKey + i, typeof(T));
                list.Add(item);
            }
        }

        /// <summary>
        /// A null list is first replaced by an empty one, which the caller's variable then holds,
        /// so a count of 0 is written. Each item is then stored under itemsKey plus its index.
        /// </summary>
        public static void InitializeSerializedList<T>(ref System.Runtime.Serialization.SerializationInfo info, ref List<T> list, string countKey, string itemsKey)
        {
            if (list == null)
                list = new List<T>();

            int LCount = list.Count;
            info.AddValue(countKey, LCount, typeof(int));

            for (int i = 0; i < LCount; i++)
                info.AddValue(itemsKey + i, list[i], typeof(T));
        }

        #endregion

        #region Manual Navigation
        /// <summary> Check if most transitions are valid. </summary>
        private static bool CheckIfStartMenuTransitionValid()
        {
            return true;
        }

        public static void GoToStartMenu(GFContextSystem contextSystem)
        {
            if (Game.Utils.CheckIfStartMenuTransitionValid())
            {
                // End the current session before transitioning to next context
                contextSystem.GetContextMgr<SessionContextMgr>().RequestContextEnd();
            
                uint currentContext = contextSystem.GetContextMgr<GameFlowContextMgr>().CurrentContextUid;

            
                ManagerSingleton<GlobalData>.Instance.DisconnectionStatus = GlobalData.eDisconnectionStatus.CancelConnection;

                ManagerSingleton<MultiplayerManager>.Instance.SkipBarrier = true;
                ManagerSingleton<MultiplayerManager>.Instance.StartDestroyConnection();

                ManagerSingleton<BootManager>.Instance.ForceContextEnd();

                // Close all other metacontexts (manually transitioned to a context of that meta level). 
                contextSystem.GetContextMgr<TrcFlowContextMgr>().RequestContextEnd();
                // Each overlay manager's PreviousContextUid is zeroed before its end request, in
                // the same way the game flow manager is handled below.
                contextSystem.GetContextMgr<PauseMenuFlowContextMgr>().PreviousContextUid = 0;
                contextSystem.GetContextMgr<PauseMenuFlowContextMgr>().RequestContextEnd();
                contextSystem.GetContextMgr<PopupFlowContextMgr>().PreviousContextUid = 0;
                contextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextEnd();

                // Set the previous context to 0 if currentContext is the game flow context, to avoid trying to return to that context first
                if (currentContext == 14u)
                {
                    contextSystem.GetContextMgr<GameFlowContextMgr>().PreviousContextUid = 0;
                }

                // Transition to target menu
                contextSystem.GetContextMgr<GameFlowContextMgr>().RequestContextTransition(3u, 0u, null, true);
            }
        }
        #endregion
    }
}
