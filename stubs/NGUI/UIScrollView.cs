// Stand-in for NGUI 3.x's UIScrollView (the UI library): scrolling moves the panel's transform and
// shifts its clip offset the other way. No dragging is simulated.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
        Custom,
    }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;

    /// <summary>Called when the user starts dragging the content.</summary>
    public OnDragNotification onDragStarted;

    /// <summary>Called when the content comes to rest after a drag.</summary>
    public OnDragNotification onStoppedMoving;

    bool mStartKnown = false;
    Vector3 mStartPosition;

    void Awake()
    {
        RememberStart();
    }

    void RememberStart()
    {
        if (mStartKnown) return;
        mStartKnown = true;
        mStartPosition = transform.localPosition;
    }

    /// <summary>Moves the content by relative (local units), keeping the clipped area over it.</summary>
    public void MoveRelative(Vector3 relative)
    {
        RememberStart();
        transform.localPosition += relative;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            Vector2 co = panel.clipOffset;
            co.x -= relative.x;
            co.y -= relative.y;
            panel.clipOffset = co;
        }
    }

    /// <summary>Stops the content springing into place; in the stand-in it never springs (centring
    /// moves at once).</summary>
    public void DisableSpring()
    {
    }

    /// <summary>Scrolls back to where the content started.</summary>
    public void ResetPosition()
    {
        RememberStart();
        MoveRelative(mStartPosition - transform.localPosition);
    }
}
