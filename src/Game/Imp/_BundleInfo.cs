/*
 * Keeps the state the resource streamer tracks for one bundle: its path, a reference count, its
 * load status, and the bundle and its assets once loading ends. Requesters subscribe to the load
 * and unload events, and the streamer raises them through SendOnLoadEvent and SendOnUnloadEvent.
 * SetLoaded is the one place that fills the bundle and the asset map and moves the status to
 * Loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameFramework;

namespace Game.Imp
{
    public class _BundleInfo
    {
        public _BundleInfo( string assetBundlePath, string externalName )
        {
            this.RefCounted = new RefCounted< _BundleInfo >( this );
            this.AssetBundlePath = assetBundlePath;
            this.ExternalName = externalName;
            this.AssetBundle = null;
            this.Assets = null;
            this.Status = eBundleStatus.Requested;
        }

        public string AssetBundlePath { get; private set; }
        public string ExternalName { get; private set; }
        public AssetBundle AssetBundle { get; private set; }
        public Dictionary< string, UnityEngine.Object > Assets { get; private set; }
        public RefCounted< _BundleInfo > RefCounted { get; private set; }
        public eBundleStatus Status { get; set; }

        /// <summary>
        /// Both events start with an empty delegate, so they can be raised without a null check
        /// even when nobody has subscribed.
        /// </summary>
        public event Action< string, RequestBundleResult > OnAssetBundleLoaded = delegate { };
        public event Action< string, ReleaseBundleResult > OnAssetBundleUnloaded = delegate { };

        public void SendOnLoadEvent( RequestBundleResult result )
        {
            OnAssetBundleLoaded( AssetBundlePath, result );
        }

        public void SendOnUnloadEvent( ReleaseBundleResult result )
        {
            OnAssetBundleUnloaded( AssetBundlePath, result );
        }

        public void SetLoaded( AssetBundle assetBundle, Dictionary< string, UnityEngine.Object > assets )
        {
            AssetBundle = assetBundle;
            Assets = assets;
            Status = eBundleStatus.Loaded;
        }
    }
}
