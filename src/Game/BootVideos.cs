using UnityEngine;

namespace Game
{
    /// <summary>
    /// The boot scene's asset listing the start-up videos. Nothing in the game reads it yet.
    /// </summary>
    public class BootVideos : ScriptableObject
    {
    }
}
