/*
 * Ties a StreamedObject to the asset bundle it lives in, requesting and releasing that bundle
 * through the ResourceStreamer singleton. Load sends one request, and a new one can be sent only
 * after Unload resets the flags. The streamer answers through OnBundleLoaded, which marks the
 * proxy loaded and reports it to the callback given at construction. Dispose unloads and then
 * drops every reference.
 */
using GameFramework.Bundle;
using System;
using UnityEngine;


namespace Game
{
    public class StreamedObjectProxy : IDisposable, IProxy
    {
        public UnityEngine.Object Object { get { return this._streamedObject.Object; } }
        public string objectPath { get { return this._streamedObject.AssetPath; } }
        public bool IsRequested { get; private set; }
        public bool IsLoaded { get; private set; }

        public StreamedObjectProxy(StreamedObject streamedObject, BundlePath bundlePath, Action<StreamedObjectProxy> onObjectLoaded)
        {
            this._streamedObject = streamedObject;
            this._onObjectLoaded = onObjectLoaded;
            this._bundlePath = bundlePath;
            this.IsRequested = false;
            this.IsLoaded = false;
        }

        public void Dispose()
        {
            this.Unload();
            this._streamedObject = null;
            this._onObjectLoaded = null;
            this._bundlePath = null;
        }

        public void Load()
        {
            // Repeat calls before Unload send no second request.
            if (!this.IsRequested)
            {
                this.IsRequested = true;
                ManagerSingleton<ResourceStreamer>.Instance.RequestAssetBundle(this._bundlePath, new Action<string, RequestBundleResult>(this.OnBundleLoaded));
            }
        }

        public void Unload()
        {
            this.IsLoaded = false;
            if (this.IsRequested)
            {
                this.IsRequested = false;
                // The bundle is released only when the streamer still exists and still tracks this
                // bundle.
                if (ManagerSingleton<ResourceStreamer>.IsValid() && ManagerSingleton<ResourceStreamer>.Instance.IsBundleLoadedOrRequested(this._bundlePath))
                {
                    ManagerSingleton<ResourceStreamer>.Instance.ReleaseAssetBundle(this._bundlePath, null);
                }
            }
        }


        private void OnBundleLoaded(string bundlePath, RequestBundleResult result)
        {
            // A reply that arrives after Unload finds IsRequested false and is ignored, as is any
            // non-success result, so the callback is not invoked.
            if (this.IsRequested && result == RequestBundleResult.Succeeded)
            {
                this.IsLoaded = true;
                this._onObjectLoaded(this);
            }
        }


        private StreamedObject _streamedObject;
        private Action<StreamedObjectProxy> _onObjectLoaded;
        private BundlePath _bundlePath;
    }
}
