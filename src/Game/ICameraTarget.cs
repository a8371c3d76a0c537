/*
 * Declares a camera target that exposes a world position, a validity flag and Destroy.
 */
using UnityEngine;


namespace Game 
{
    public interface ICameraTarget
    {
        void Destroy();

		Vector3 Position { get; }
        bool Valid { get; }
        
    }
}
