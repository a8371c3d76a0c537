using Game;
using GFAsyncLib;
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// Initializes the scene part whose initialization object carries the given tag. Run is
    /// called each frame: once the tagged object exists, its SceneInitialization is started, and
    /// the task is done when that reports Initialized.
    /// </summary>
    public class InitializationTask : GFAsyncTask
    {
        private string _tag;
        private bool _started;

        public InitializationTask(GFAsyncTaskMgr asyncTaskMgr, string tag)
            : base(asyncTaskMgr, Status.eReady)
        {
            _tag = tag;
        }

        public void Run()
        {
            if (_started || IsDone)
            {
                return;
            }

            GameObject initializer = GameObject.FindGameObjectWithTag(_tag);
            if (initializer == null)
            {
                return;
            }

            ISceneInitialization initialization = initializer.GetComponent<SceneInitialization>();
            if (initialization == null)
            {
                SetFailed();
                return;
            }

            _started = true;
            initialization.Initialized += OnInitialized;
            initialization.InitializeLevel();
        }

        private void OnInitialized(IAsyncInitialization caller)
        {
            caller.Initialized -= OnInitialized;
            SetDone();
        }
    }
}
