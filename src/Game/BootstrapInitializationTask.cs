/*
 * Runs as a polled task that finds the tagged bootstrap object, hooks its completion event and
 * starts its level initialization. It then returns the stored status on every tick until the
 * completion callback sets it to Succeeded.
 */
using UnityEngine;

using GameFramework;


namespace Game
{
    public class BootstrapInitializationTask : Task
    {
        public BootstrapInitializationTask() : base() {}

        #region Task Overwrite

        /// <summary>
        /// Stays false while no tagged object exists, so each DoExecute retries the search.
        /// </summary>
        bool _initializationTriggered = false;

        Task.Status status;

        protected override Status DoExecute( float deltaTime )
        {
            if( _initializationTriggered == false )
            {
                RetrieveInitializer();
            }

            return status;
        }

        private void RetrieveInitializer()
        {
            GameObject initializer = GameObject.FindGameObjectWithTag( "BootstrapInitialization" );
            if( initializer != null )
            {
                ISceneInitialization initialziation = initializer.GetComponent<SceneInitialization>();

                ((IAsyncInitialization)initialziation).Initialized += OnInstantiationCompleted;
                _initializationTriggered = true;

                initialziation.InitializeLevel();
            }
        }

        protected virtual void OnInstantiationCompleted( IAsyncInitialization caller )
        {
            // Unsubscribes so the handler runs only once per initializer.
            caller.Initialized -= OnInstantiationCompleted;

            status = Status.Succeeded;
        }

        #endregion
    }
}
