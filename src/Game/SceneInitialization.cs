/*
 * Gathers every component under this object, other than itself, that implements
 * IAsyncInitialization, subscribes to each one's Initialized event, and raises its own Initialized
 * when the last of them reports, or at once if none were found. Dispose unsubscribes from whatever
 * is still pending.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The initializer of a scene, on the object tagged for it. InitializeLevel waits for every
    /// asynchronously initialized component under that object, then raises Initialized.
    /// </summary>
    public class SceneInitialization : MonoBehaviour, ISceneInitialization
    {
        private readonly List<IAsyncInitialization> _pending = new List<IAsyncInitialization>();

        public event OnInitialized Initialized = delegate { };

        public void InitializeLevel()
        {
            foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>())
            {
                IAsyncInitialization initialization = behaviour as IAsyncInitialization;
                // Excluding itself keeps the scene from counting its own Initialized among the
                // parts it waits for.
                if (initialization != null && !ReferenceEquals(behaviour, this))
                {
                    _pending.Add(initialization);
                    initialization.Initialized += OnPartInitialized;
                }
            }
            if (_pending.Count == 0)
            {
                Initialized(this);
            }
        }

        private void OnPartInitialized(IAsyncInitialization caller)
        {
            // Unsubscribing first means each part is counted once, even if it reports again.
            caller.Initialized -= OnPartInitialized;
            _pending.Remove(caller);
            if (_pending.Count == 0)
            {
                Initialized(this);
            }
        }

        public void Dispose()
        {
            foreach (IAsyncInitialization initialization in _pending)
            {
                initialization.Initialized -= OnPartInitialized;
            }
            _pending.Clear();
        }
    }
}
