// Plain stand-in for the Unity engine API (UnityEngine): Resources, TextAsset, AssetBundle, WWW and Ping.
// Text assets are files under the folder Resources/ next to the game's assembly; every other asset is a blank.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset() { _bytes = new byte[0]; }

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            _bytes = bytes;
        }

        public string text { get { return Encoding.UTF8.GetString(_bytes); } }
        public byte[] bytes { get { return _bytes; } }
        public override string ToString() { return text; }
    }

    /// <summary>Finds and makes the assets that Resources and AssetBundle hand out.</summary>
    internal static class AssetStore
    {
        /// <summary>The file named like the asset (any extension) in a folder, or null.</summary>
        internal static string FindFile(string folder, string path)
        {
            string full = Path.Combine(folder, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full);
            if (dir == null || !Directory.Exists(dir)) return null;
            string file = Path.GetFileName(full);
            if (File.Exists(full)) return full;
            string[] found = Directory.GetFiles(dir, file + ".*");
            Array.Sort(found, StringComparer.Ordinal);
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>A blank prefab holding the components that the file names, one type name a line.</summary>
        internal static GameObject Prefab(string file)
        {
            GameObject prefab = new GameObject(Path.GetFileNameWithoutExtension(file), true);
            foreach (string line in File.ReadAllLines(file))
            {
                Type type = line.Trim().Length > 0 ? Engine.FindTypeByName(line.Trim()) : null;
                if (type != null) prefab.AddComponent(type);
            }
            return prefab;
        }

        internal static string AssetName(string path)
        {
            int slash = path.LastIndexOfAny(new[] { '/', '\\' });
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        /// <summary>A text asset when the file is there (for TextAsset or untyped loads); a blank prefab for
        /// GameObject (and untyped) loads; a blank instance of any other asset type; null otherwise.</summary>
        internal static Object Make(string folder, string path, Type type)
        {
            string name = AssetName(path);
            string assetFile = folder == null ? null : FindFile(folder, path);
            if (assetFile != null && assetFile.EndsWith(".controller") && (type == typeof(Object) || type == typeof(RuntimeAnimatorController)))
            {
                RuntimeAnimatorController controller = new RuntimeAnimatorController();
                JsonUtility.FromJsonOverwrite(File.ReadAllText(assetFile), controller);
                controller.name = name;
                return controller;
            }
            if (assetFile != null && assetFile.EndsWith(".asset") && (type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type)))
            {
                // A data asset: the ScriptableObject named like the file, its serialized fields as JSON.
                ScriptableObject data = ScriptableObject.CreateInstance(Engine.FindTypeByName(Path.GetFileNameWithoutExtension(assetFile)));
                JsonUtility.FromJsonOverwrite(File.ReadAllText(assetFile), data);
                data.name = name;
                return data;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = folder == null ? null : FindFile(folder, path);
                if (file != null) return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
                if (type == typeof(TextAsset)) return null;
                type = typeof(GameObject);
            }
            if (type == typeof(GameObject)) return new GameObject(name, true);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                GameObject prefab = new GameObject(name, true);
                return prefab.AddComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = name;
                return so;
            }
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract) return null;
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        /// <summary>The folder Resources/ next to the game's assembly (the build copies src/Resources there).</summary>
        internal static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            string key = systemTypeInstance.FullName + "|" + path;
            Object asset;
            if (_cache.TryGetValue(key, out asset) && asset != null) return asset;
            asset = AssetStore.Make(Folder, path, systemTypeInstance);
            if (asset != null) _cache[key] = asset;
            return asset;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            request._asset = Load(path, type);
            Engine.CompleteNextFrame(request);
            return request;
        }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }


        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload == null) return;
            foreach (KeyValuePair<string, Object> kv in new List<KeyValuePair<string, Object>>(_cache))
            {
                if (ReferenceEquals(kv.Value, assetToUnload)) _cache.Remove(kv.Key);
            }
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            Engine.CompleteNextFrame(op);
            return op;
        }

        internal static void Reset() { _cache.Clear(); }
    }

    /// <summary>A bundle is a plain folder (assets are the files in it) or a single file.</summary>
    public sealed class AssetBundle : Object
    {
        private readonly string _path;
        private readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        private AssetBundle(string path)
        {
            _path = path;
            name = Path.GetFileNameWithoutExtension(path);
        }

        public static AssetBundle CreateFromFile(string path) { return LoadFromFile(path); }

        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || (!File.Exists(path) && !Directory.Exists(path))) return null;
            return new AssetBundle(path);
        }



        public Object Load(string name) { return Load(name, typeof(Object)); }

        public Object Load(string name, Type type)
        {
            string key = type.FullName + "|" + name;
            Object asset;
            if (_loaded.TryGetValue(key, out asset) && asset != null) return asset;
            asset = AssetStore.Make(Directory.Exists(_path) ? _path : null, name, type);
            if (asset != null) _loaded[key] = asset;
            return asset;
        }

        /// <summary>A folder bundle: an asset per file, named by its path in the folder without the extension
        /// (a text asset; a ".prefab" file is a blank prefab with the components it names, one a line).
        /// A file bundle: one text asset, the file's content.</summary>
        public Object[] LoadAll()
        {
            List<Object> list = new List<Object>();
            if (Directory.Exists(_path))
            {
                string[] files = Directory.GetFiles(_path, "*", SearchOption.AllDirectories);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string f in files)
                {
                    string assetPath = Path.GetRelativePath(_path, f).Replace('\\', '/');
                    assetPath = assetPath.Substring(0, assetPath.Length - Path.GetExtension(f).Length);
                    Object asset = f.EndsWith(".prefab") ? AssetStore.Prefab(f) : new TextAsset(Path.GetFileNameWithoutExtension(f), File.ReadAllBytes(f));
                    asset.name = assetPath;
                    _loaded[asset.GetType().FullName + "|" + assetPath] = asset;
                    list.Add(asset);
                }
            }
            else if (File.Exists(_path))
            {
                list.Add(new TextAsset(name, File.ReadAllBytes(_path)));
            }
            return list.ToArray();
        }

        public Object LoadAsset(string name) { return Load(name, typeof(Object)); }
        public Object LoadAsset(string name, Type type) { return Load(name, type); }
        public T LoadAsset<T>(string name) where T : Object { return Load(name, typeof(T)) as T; }


        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in _loaded.Values) Object.DestroyImmediate(o);
            }
            _loaded.Clear();
            _destroyed = true;
        }
    }

    /// <summary>Fetches a URL: http(s) with HttpClient in the background, file:// (or a plain path) from disk.
    /// isDone can be polled from any thread; a coroutine that yields it resumes once it is done.</summary>
    public sealed class WWW : IDisposable
    {
        private static readonly HttpClient _client = new HttpClient();
        private static int _inFlight;
        private readonly Task<byte[]> _task;

        /// <summary>Fetches begun and not yet done (they end in real time, not in frames).</summary>
        internal static bool AnyInFlight { get { return Volatile.Read(ref _inFlight) > 0; } }
        private readonly string _url;
        private string _error;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, byte[] postData)
        {
            _url = url;
            Interlocked.Increment(ref _inFlight);
            _task = Fetch(url, postData);
            _task.ContinueWith(t => Interlocked.Decrement(ref _inFlight), TaskContinuationOptions.ExecuteSynchronously);
        }

        private async Task<byte[]> Fetch(string url, byte[] postData)
        {
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    if (NetGuard.IsAddressLiteral(new Uri(url).Host))
                    {
                        _error = "Refused: a fixed IP address is never called";
                        return new byte[0];
                    }
                    HttpResponseMessage response = postData == null
                        ? await _client.GetAsync(url).ConfigureAwait(false)
                        : await _client.PostAsync(url, new ByteArrayContent(postData)).ConfigureAwait(false);
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    return body;
                }
                string path = LocalPath(url);
                if (Directory.Exists(path)) return new byte[0];
                return File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                _error = e.Message;
                return new byte[0];
            }
        }

        public string url { get { return _url; } }
        public bool isDone { get { return _task.IsCompleted; } }
        public float progress { get { return _task.IsCompleted ? 1f : 0f; } }
        public string error { get { return _task.IsCompleted ? _error : null; } }
        public byte[] bytes { get { return _task.IsCompleted ? _task.Result : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        /// <summary>For a file or folder URL, the bundle at that path (null for http or when absent).</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (_url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || _url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) return null;
                return AssetBundle.LoadFromFile(LocalPath(_url));
            }
        }

        private static string LocalPath(string url)
        {
            return url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
        }

        public void Dispose() { }
    }

    /// <summary>The stand-in never contacts a fixed IP address: only host names and this machine's
    /// loopback address (127.0.0.1, ::1) go out.</summary>
    internal static class NetGuard
    {
        internal static bool IsAddressLiteral(string host)
        {
            System.Net.IPAddress address;
            return host != null && System.Net.IPAddress.TryParse(host.Trim('[', ']'), out address) && !System.Net.IPAddress.IsLoopback(address);
        }
    }

    /// <summary>An ICMP ping of an address the game names; isDone once it answered or failed.</summary>
    public sealed class Ping
    {
        private readonly Task<long> _task;

        public Ping(string address)
        {
            this.ip = address;
            _task = Send(address);
        }

        private static async Task<long> Send(string address)
        {
            if (NetGuard.IsAddressLiteral(address)) return -1;
            try
            {
                using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
                {
                    System.Net.NetworkInformation.PingReply reply = await ping.SendPingAsync(address, 2000).ConfigureAwait(false);
                    return reply.Status == System.Net.NetworkInformation.IPStatus.Success ? reply.RoundtripTime : -1;
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public string ip { get; private set; }
        public bool isDone { get { return _task.IsCompleted; } }
        public int time { get { return _task.IsCompleted ? (int)_task.Result : -1; } }
    }
}
