/*
 * Requests every bundle at start and counts the replies down in OnBundleLoaded. Once none are
 * pending, it starts one level load and polls it on each later execute. When the load is done it
 * notifies LevelLoader and succeeds. A failed bundle fails the task at the next execute, before
 * the level load is ever started.
 */
using System.Collections.Generic;
using GameFramework.Bundle;
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// Requests the level's bundles, then loads the level once they are all there; fails if a
    /// bundle fails. LevelLoader's listeners hear of the level when it has loaded.
    /// </summary>
    public class LoadLevelTask : Task
    {
        private string _levelName;
        private List<BundlePath> _bundles;
        private bool _additive;
        /// <summary>
        /// Set to the bundle count in DoStart. Each reply decrements it, whatever its result.
        /// </summary>
        private int _pendingBundles;
        private bool _bundleFailed;
        private AsyncOperation _loading;

        public LoadLevelTask(string levelName, IEnumerable<BundlePath> bundles, bool additive)
        {
            _levelName = levelName;
            _bundles = new List<BundlePath>(bundles);
            _additive = additive;
        }

        public LoadLevelTask(string levelName, bool additive)
            : this(levelName, new BundlePath[0], additive)
        {
        }

        protected override void DoStart()
        {
            base.DoStart();

            // With no bundles this is 0, so the first DoExecute starts the level load at once.
            _pendingBundles = _bundles.Count;
            foreach (BundlePath bundle in _bundles)
            {
                ManagerSingleton<ResourceStreamer>.Instance.RequestAssetBundle(bundle, OnBundleLoaded);
            }
        }

        protected override Status DoExecute(float deltaTime)
        {
            base.DoExecute(deltaTime);

            // A failure wins even while other bundles are still pending.
            if (_bundleFailed)
            {
                return Status.Failed;
            }
            if (_pendingBundles > 0)
            {
                return Status.Running;
            }

            // The load is requested only once; later calls poll the same operation.
            if (_loading == null)
            {
                _loading = UnityService<LevelLoader>.Instance.Load(_levelName, _additive);
            }
            if (_loading.isDone == false)
            {
                return Status.Running;
            }

            UnityService<LevelLoader>.Instance.NotifyLevelLoaded(_levelName);
            return Status.Succeeded;
        }

        private void OnBundleLoaded(string bundle, RequestBundleResult result)
        {
            // A failed bundle still counts as answered, so the count can reach 0 alongside
            // _bundleFailed.
            --_pendingBundles;
            if (result == RequestBundleResult.Failed)
            {
                _bundleFailed = true;
            }
        }
    }
}
