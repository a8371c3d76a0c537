using UnityEngine;

/// <summary>
/// One touch being followed by the InputController, refreshed once a frame with Update.
/// </summary>
public abstract class TouchInfo
{
    public abstract void Update();

    /// <summary>
    /// False once the finger has left the screen.
    /// </summary>
    public abstract bool Exists();

    /// <summary>
    /// Screen position of the touch.
    /// </summary>
    public abstract Vector2 GetPosition();
}
