/*
 * Loads one asset bundle as a Task. DoStart sends the request to the shared ResourceStreamer, and
 * the task stays Running until the streamer's callback stores Succeeded or Failed. DoExecute only
 * returns whatever status that callback left.
 */
using UnityEngine;
using GameFramework;
using GameFramework.debug;
using GameFramework.Bundle;

namespace Game
{
    public class BundleLoadingTask : Task
    {
        public BundleLoadingTask(BundlePath bundleContainer)
        {
            this.bundleContainer = bundleContainer;
        }

        public BundleLoadingTask(string bundle)
            : this(new BundlePath(bundle))
        {
        }

        protected override void DoStart()
        {
            base.DoStart();
            // Completion arrives later through OnBundleLoaded; until then status keeps its initial
            // Running.
            ManagerSingleton<ResourceStreamer>.Instance.RequestAssetBundle(bundleContainer, OnBundleLoaded);
        }

        protected override Status DoExecute(float deltaTime)
        {
            return status;
        }

        private void OnBundleLoaded(string bundle, RequestBundleResult result)
        {
            // Only an explicit Failed result fails the task, and every other RequestBundleResult
            // value counts as success.
            if (result == RequestBundleResult.Failed)
            {
                status = Task.Status.Failed;
            }
            else
            {
                status = Task.Status.Succeeded;
            }
        }

        private Status status = Task.Status.Running;
        private BundlePath bundleContainer;
    }

}
