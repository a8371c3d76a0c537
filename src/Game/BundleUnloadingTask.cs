/*
 * Releases one asset bundle through the shared ResourceStreamer as a Task, reporting Running until
 * the release callback and then Succeeded. If the bundle is neither loaded nor requested when the
 * task starts, no release is issued and the task fails at once.
 */
using UnityEngine;
using GameFramework;
using GameFramework.debug;
using GameFramework.Bundle;

namespace Game
{
    public class BundleUnloadingTask : Task
    {

        public BundleUnloadingTask(BundlePath bundleContainer)
        {
            this.bundleContainer = bundleContainer;
        }

        public BundleUnloadingTask(string bundle)
            : this(new BundlePath(bundle))
        {
        }

        protected override void DoStart()
        {
            base.DoStart();
            BundlePath loadedBundle = null;
            
            // loadedBundle stays null unless the streamer knows this bundle, which sends the
            // unknown case to Failed below.
            if( ManagerSingleton<ResourceStreamer>.Instance.IsBundleLoadedOrRequested(bundleContainer) )
            {
                loadedBundle = bundleContainer;
            }

            if(loadedBundle != null)
            {
                ManagerSingleton<ResourceStreamer>.Instance.ReleaseAssetBundle(loadedBundle, OnBundleUnloaded);
            }
            else
            {
                status = Task.Status.Failed;
            }
        }

        private void OnBundleUnloaded(string bundle, ReleaseBundleResult result)
        {
            Log.Bundles("Bundle unloaded " + bundle);
            // The ReleaseBundleResult is not inspected, so any completed release marks the task
            // Succeeded.
            status = Task.Status.Succeeded;
        }

        protected override Status DoExecute(float deltaTime)
        {
            return status;
        }

        private Status status = Task.Status.Running;
        private BundlePath bundleContainer;
    }
}
