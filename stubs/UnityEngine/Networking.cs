// Plain stand-in for the Unity engine API (UnityEngine): the legacy networking (Network, NetworkView, RPC,
// BitStream). Nothing goes over the wire: the peer is never connected, and an RPC whose mode includes the local
// peer runs locally.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public struct NetworkPlayer
    {
        internal int _index;

        public string ipAddress { get { return _index == 0 ? "127.0.0.1" : string.Empty; } }
        public int port { get { return 0; } }

        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a._index == b._index; }
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a._index != b._index; }
        public override bool Equals(object other) { return other is NetworkPlayer p && p._index == _index; }
        public override int GetHashCode() { return _index; }
        public override string ToString() { return _index.ToString(); }
    }

    public struct NetworkViewID
    {
        internal int _id;

        public static NetworkViewID unassigned { get { return new NetworkViewID(); } }
        /// <summary>
        /// Always true in this stub, so every view counts as this peer's. In Unity it is true only
        /// for views whose ID this peer allocated.
        /// </summary>
        public bool isMine { get { return true; } }
        public NetworkPlayer owner { get { return Network.player; } }

        public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a._id == b._id; }
        public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a._id != b._id; }
        public override bool Equals(object other) { return other is NetworkViewID v && v._id == _id; }
        public override int GetHashCode() { return _id; }
        public override string ToString() { return "ViewID " + _id; }
    }

    public struct NetworkMessageInfo
    {
        public double timestamp { get; internal set; }
        public NetworkPlayer sender { get; internal set; }
        public NetworkView networkView { get; internal set; }
    }

    /// <summary>Serialize writes values into the stream when writing and reads them back in order when reading.</summary>
    public sealed class BitStream
    {
        private readonly Queue<object> _values = new Queue<object>();

        public BitStream() { isWriting = true; }

        public bool isWriting { get; set; }

        private void Serialize<T>(ref T value)
        {
            // When reading, a next queued value of another type, or an empty queue, leaves the ref
            // value unchanged and consumes nothing. Unity's stream carries no such type check.
            if (isWriting) _values.Enqueue(value);
            else if (_values.Count > 0 && _values.Peek() is T) value = (T)_values.Dequeue();
        }

        public void Serialize(ref bool value) { Serialize<bool>(ref value); }
        public void Serialize(ref char value) { Serialize<char>(ref value); }
        public void Serialize(ref short value) { Serialize<short>(ref value); }
        public void Serialize(ref int value) { Serialize<int>(ref value); }
        public void Serialize(ref float value) { Serialize<float>(ref value); }
        public void Serialize(ref float value, float maxDelta) { Serialize<float>(ref value); }
        public void Serialize(ref Quaternion value) { Serialize<Quaternion>(ref value); }
        public void Serialize(ref Vector3 value) { Serialize<Vector3>(ref value); }
        public void Serialize(ref NetworkPlayer value) { Serialize<NetworkPlayer>(ref value); }
        public void Serialize(ref NetworkViewID value) { Serialize<NetworkViewID>(ref value); }
    }

    public sealed class NetworkView : Behaviour
    {
        public NetworkViewID viewID { get; set; }
        public int group { get; set; }
        public Component observed { get; set; }
        public bool isMine { get { return true; } }
        public NetworkPlayer owner { get { return Network.player; } }

        /// <summary>Runs the RPC on this object's behaviours when the mode includes the local peer.</summary>
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            if (mode == RPCMode.Others || mode == RPCMode.OthersBuffered) return;
            InvokeLocal(name, args);
        }

        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            if (target == Network.player) InvokeLocal(name, args);
        }

        private void InvokeLocal(string name, object[] args)
        {
            args = args ?? new object[0];
            bool found = false;
            foreach (Component c in gameObject._components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb._destroyed) continue;
                for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Any method with this name is called if its parameter count fits, and
                        // argument types are not matched first. There is no check for the RPC
                        // attribute that Unity's legacy networking requires on RPC methods.
                        if (m.Name != name) continue;
                        ParameterInfo[] ps = m.GetParameters();
                        object[] callArgs;
                        if (ps.Length == args.Length) callArgs = args;
                        else if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(NetworkMessageInfo))
                        {
                            callArgs = new object[ps.Length];
                            Array.Copy(args, callArgs, args.Length);
                            callArgs[args.Length] = new NetworkMessageInfo { timestamp = Network.time, sender = Network.player, networkView = this };
                        }
                        else continue;
                        found = true;
                        try { m.Invoke(mb, callArgs); }
                        catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                        goto nextComponent;
                    }
                }
            nextComponent:;
            }
            if (!found) Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + gameObject.name + "'");
        }
    }

    /// <summary>Never connected: no server, no client, no peers.</summary>
    public static class Network
    {
        private static int _nextViewId = 1;
        private static readonly HashSet<int> _disabledGroups = new HashSet<int>();

        public static bool isServer { get { return false; } }
        public static bool isClient { get { return false; } }
        public static NetworkPeerType peerType { get { return NetworkPeerType.Disconnected; } }
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
        public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }
        public static double time { get { return Time.realtimeSinceStartup; } }

        public static NetworkViewID AllocateViewID() { return new NetworkViewID { _id = _nextViewId++ }; }

        /// <summary>A local copy; its scripts get OnNetworkInstantiate as on the instantiating peer.</summary>
        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            // No view ID is allocated for the copy here, and group is ignored. Unity's
            // Network.Instantiate gives the new object's NetworkView a freshly allocated view ID
            // in that group.
            Object copy = Object.Instantiate(prefab, position, rotation);
            GameObject go = copy as GameObject ?? ((Component)copy).gameObject;
            NetworkMessageInfo info = new NetworkMessageInfo { timestamp = time, sender = player, networkView = go.GetComponent<NetworkView>() };
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                Engine.SendMessageTo(t.gameObject, "OnNetworkInstantiate", info);
            }
            return copy;
        }

        public static void Destroy(GameObject gameObject) { Object.Destroy(gameObject); }

        public static void Destroy(NetworkViewID viewID)
        {
            foreach (Object o in Engine.FindObjects(typeof(NetworkView)))
            {
                NetworkView v = (NetworkView)o;
                if (v.viewID == viewID) Object.Destroy(v.gameObject);
            }
        }

        public static void RemoveRPCs(NetworkPlayer playerToRemove) { }
        public static void RemoveRPCs(NetworkPlayer playerToRemove, int group) { }
        public static void RemoveRPCs(NetworkViewID viewID) { }

        public static void SetSendingEnabled(int group, bool enabled)
        {
            if (enabled) _disabledGroups.Remove(group);
            else _disabledGroups.Add(group);
        }


        public static void Disconnect() { }
        public static void Disconnect(int timeout) { }

        internal static void Reset()
        {
            _nextViewId = 1;
            _disabledGroups.Clear();
        }
    }
}
