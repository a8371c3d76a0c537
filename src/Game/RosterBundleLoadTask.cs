using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Bundle;

namespace Game
{
    /// <summary>
    /// Loads roster bundles (a team's roster assets, or the downloaded roster's team info) through
    /// the resource streamer, all requested at once. Succeeds when every bundle has loaded, fails
    /// when any failed, and then runs the completion callback. Bundles can be added until the
    /// task starts.
    /// </summary>
    public class RosterBundleLoadTask : Task
    {
        private List<BundlePath> _bundles = new List<BundlePath>();
        private Action _onComplete;
        private int _pending;
        private bool _failed;
        private Status _status = Status.Running;

        public RosterBundleLoadTask(BundlePath bundle, Action onComplete = null)
        {
            _bundles.Add(bundle);
            _onComplete = onComplete;
        }

        public void AddBundle(BundlePath bundle)
        {
            _bundles.Add(bundle);
        }

        protected override void DoStart()
        {
            base.DoStart();
            _pending = _bundles.Count;
            foreach (BundlePath bundle in _bundles)
            {
                ManagerSingleton<ResourceStreamer>.Instance.RequestAssetBundle(bundle, OnBundleLoaded);
            }
        }

        protected override Status DoExecute(float deltaTime)
        {
            return _status;
        }

        private void OnBundleLoaded(string bundle, RequestBundleResult result)
        {
            if (result == RequestBundleResult.Failed)
            {
                _failed = true;
            }

            _pending--;
            if (_pending == 0)
            {
                _status = _failed ? Status.Failed : Status.Succeeded;
                if (_onComplete != null)
                {
                    _onComplete();
                }
            }
        }
    }
}
