using System.Collections.Generic;
using GameFramework.Bundle;

namespace GameFramework
{
    /// <summary>
    /// Releases the bundles a level was loaded with and succeeds once every release has been
    /// answered.
    /// </summary>
    public class UnloadLevelTask : Task
    {
        private List<BundlePath> _bundles;
        private int _pendingBundles;

        public UnloadLevelTask(IEnumerable<BundlePath> bundles)
        {
            _bundles = new List<BundlePath>(bundles);
        }

        protected override void DoStart()
        {
            base.DoStart();

            // The count is set before the releases, because a release may be answered during the
            // call.
            _pendingBundles = _bundles.Count;
            foreach (BundlePath bundle in _bundles)
            {
                ManagerSingleton<ResourceStreamer>.Instance.ReleaseAssetBundle(bundle, OnBundleReleased);
            }
        }

        protected override Status DoExecute(float deltaTime)
        {
            base.DoExecute(deltaTime);

            // An empty bundle list succeeds on the first execute.
            return (_pendingBundles > 0) ? Status.Running : Status.Succeeded;
        }

        private void OnBundleReleased(string bundle, ReleaseBundleResult result)
        {
            // Every answer counts whatever its result, so a failed release does not keep the task
            // running.
            --_pendingBundles;
        }
    }
}
