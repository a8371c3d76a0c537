/*
 * Loads asset bundles through a BundleLoader, counts references to each bundle by its full path,
 * and keeps a flat map from asset path to loaded asset that GetAsset and TryGetAsset read.
 * RequestAssetBundle starts a load on the first request, and later requests only raise the count.
 * ReleaseAssetBundle lowers the count and, at zero, either unloads the bundle or marks it for
 * deletion if it is still loading. OnBundleLoaded, reached from the loader that Update ticks,
 * fills the asset map, honours a pending deletion, or drops a failed bundle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Bundle;
using Game.Imp;

// Makes possible to load assets from AssetBundles before the Resource management is integrated
public class ResourceStreamer : ManagerSingleton< ResourceStreamer >
{
    private const string kBundleRoot = "Bundles";

    [NonSerialized]
    public string kBundleDirectory;
    
    //  Map is needless yet, that is for future.
    //  Usually from one bundle only one object is fetched.
    Dictionary< string, _BundleInfo > _loadedBundles;
    Dictionary< string, UnityEngine.Object > _loadedAssets;

    BundleLoader _bundleLoader;

    public void RequestAssetBundle( BundlePath bundlePath, Action< string, RequestBundleResult > onRequestCompleted )
    {
        _BundleInfo bundleInfo;
        string bundleName = bundlePath.FullPath;
        // On the first request the info is stored before loading begins, so OnBundleLoaded can
        // find it when the loader reports back.
        if( !_loadedBundles.TryGetValue( bundleName, out bundleInfo ) )
        {
            bundleInfo = new _BundleInfo( bundlePath.FullPath, bundlePath.BundleRelativePath );
            bundleInfo.OnAssetBundleLoaded += onRequestCompleted;
            _loadedBundles.Add( bundleName, bundleInfo );
            _bundleLoader.LoadBundle( bundlePath );
        }
        else
        {
            bundleInfo.RefCounted.Acquire();
            // A bundle released while it was still loading is revived here, so its pending load
            // finishes as a normal load.
            if( bundleInfo.Status == eBundleStatus.PendingDeletion )
            {
                bundleInfo.Status = eBundleStatus.Requested;
            }

            bundleInfo.OnAssetBundleLoaded += onRequestCompleted;

            // An already loaded bundle answers at once instead of waiting for the load event.
            if( bundleInfo.Status == eBundleStatus.Loaded )
            {
                onRequestCompleted( bundleName, RequestBundleResult.Succeeded );
            }
        }
    }

    public void ReleaseAssetBundle( BundlePath bundlePath, Action< string, ReleaseBundleResult > onReleaseCompleted )
    {
        _BundleInfo bundleInfo;
        string bundleName = bundlePath.FullPath;
        if ( _loadedBundles.TryGetValue( bundleName, out bundleInfo ) )
        {
            bundleInfo.RefCounted.Release();

            // At zero references, a bundle that is still loading is only marked PendingDeletion;
            // OnBundleLoaded unloads it later and raises the unload event. A loaded bundle is
            // unloaded right away.
            if( bundleInfo.RefCounted.Count <= 0 )
            {
                if ( onReleaseCompleted != null )
                {
                    bundleInfo.OnAssetBundleUnloaded += onReleaseCompleted;
                }
                // If not loaded yet, unload after it is actually loaded. No load callback to users.
                if( bundleInfo.Status == eBundleStatus.Requested )
                {
                    bundleInfo.Status = eBundleStatus.PendingDeletion;
                }
                else
                {
                    // Forgets every asset path of the bundle.
                    foreach( string assetPath in bundleInfo.Assets.Keys ) _loadedAssets.Remove( assetPath );
                    // Unload(true) also destroys every object loaded from the bundle, so assets
                    // fetched earlier through GetAsset become invalid.
                    bundleInfo.AssetBundle.Unload( true );
                    _loadedBundles.Remove( bundleName );
                    bundleInfo.SendOnUnloadEvent( ReleaseBundleResult.Succeeded );
                }
            }
            else
            {
                // Other references remain, so the bundle stays and the release reports success at
                // once.
                if ( onReleaseCompleted != null )
                {
                    onReleaseCompleted.Invoke( bundleName, ReleaseBundleResult.Succeeded );
                }
            }
        }
        else
        {
            if ( onReleaseCompleted != null )
            {
                onReleaseCompleted.Invoke( bundleName, ReleaseBundleResult.Succeeded );
            }
        }
    }
    
    public bool IsBundleLoadedOrRequested( BundlePath bundlePath )
    {
        bool requested = false;
        _BundleInfo bundleInfo;

        if( bundlePath != null && _loadedBundles.TryGetValue( bundlePath.FullPath, out bundleInfo ) )
        {
            requested = bundleInfo.Status == eBundleStatus.Loaded || bundleInfo.Status == eBundleStatus.Requested;
        }

        return requested;
    }

    public UnityEngine.Object GetAsset( string assetPath )
    {
        UnityEngine.Object asset;
        if( !_loadedAssets.TryGetValue( assetPath, out asset ) )
        {
            asset = null;
        }

        return asset;
    }

    public bool TryGetAsset( string assetPath, out UnityEngine.Object asset )
    {
        return _loadedAssets.TryGetValue( assetPath, out asset );
    }

    public bool TryGetAsset< T >( string assetPath, out T asset ) where T : UnityEngine.Object
    {
        asset = null;

        UnityEngine.Object assetObject;
        if( _loadedAssets.TryGetValue( assetPath, out assetObject ) )
        {
            // An asset of another type gives null and false, the same as a missing path.
            asset = assetObject as T;
        }

        return asset != null;
    }

    protected override void Awake()
    {
        base.Awake();

        var bundleRootDirectory = Application.streamingAssetsPath;
        // The directory is set only here, so it is empty until Awake runs, and it always names the
        // Android subfolder.
        kBundleDirectory = bundleRootDirectory + '/' + kBundleRoot + "/Android/";
        
        DontDestroyOnLoad( gameObject );

        _loadedBundles = new Dictionary< string, _BundleInfo >();
        _loadedAssets = new Dictionary< string, UnityEngine.Object >();
        _bundleLoader = new BundleLoader();
        _bundleLoader.OnLoaded += OnBundleLoaded;
    }

    protected override void DoDestroy()
    {
        _bundleLoader.OnLoaded -= OnBundleLoaded;
        base.DoDestroy();
    }

    private void Update()
    {
        _bundleLoader.Execute( Time.deltaTime );
    }

    private void OnBundleLoaded( string fullBundlePath, AssetBundle assetBundle, Dictionary< string, UnityEngine.Object > assets, BundleLoader.ErrorCode error )
    {
        _BundleInfo info;

        if( _loadedBundles.TryGetValue( fullBundlePath, out info ) )
        {
            // On success
            if( error == BundleLoader.ErrorCode.Success )
            {
                // The bundle was released while loading: waiting requesters get Cancelled, the
                // bundle is unloaded and forgotten, and release callbacks get their unload event.
                if( info.Status == eBundleStatus.PendingDeletion )
                {
                    info.SendOnLoadEvent( RequestBundleResult.Cancelled );
                    assetBundle.Unload( true );
                    _loadedBundles.Remove( fullBundlePath );
                    info.SendOnUnloadEvent( ReleaseBundleResult.Succeeded );
                }
                else
                {
                    info.SetLoaded( assetBundle, assets );
                    foreach( var pair in assets )
                    {
                        // Assigning through the indexer lets a later bundle overwrite an asset
                        // path that is already present instead of throwing.
                        _loadedAssets[ pair.Key ] = pair.Value;
                    }
                    info.SendOnLoadEvent( RequestBundleResult.Succeeded );
                }
            }
            // On failure
            else
            {
                // The entry is removed, so the next request for this path starts a fresh load.
                info.SendOnLoadEvent( RequestBundleResult.Failed );
                _loadedBundles.Remove( fullBundlePath );
                if( assetBundle != null )
                {
                    assetBundle.Unload( true );
                }
            }
        }
        // Requested but released already.
        else
        {
            // No entry tracks this path, so the delivered bundle is unloaded at once and no event
            // is raised.
            if( assetBundle != null )
            {
                assetBundle.Unload( true );
            }
        }
    }
}
