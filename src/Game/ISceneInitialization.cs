using System;

namespace Game
{
    /// <summary>
    /// Scene initialization is the first event triggered on new scene load.
    /// Should create all game models required by the scene.
    /// Each scene must have scene initialization script, tagged with "Tags.SceneInitialization"
    /// </summary>
    public interface ISceneInitialization : IDisposable, IAsyncInitialization
    {
        /// <summary>
        /// Implementers raise the Initialized event from IAsyncInitialization when this finishes.
        /// </summary>
        void InitializeLevel();
    }
}
