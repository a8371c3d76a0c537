using UnityEngine;

/// <summary>
/// A touch of the screen, followed by its finger id.
/// </summary>
public class TouchscreenTouch : TouchInfo
{
    private readonly int mi_FingerId;
    private bool mb_Exists;
    private Vector2 mv2_Position;

    public TouchscreenTouch(int ai_FingerId)
    {
        mi_FingerId = ai_FingerId;
        Update();
    }

    public override void Update()
    {
        // Cleared first so a finger missing from Input.touches reads as gone, keeping its last
        // position.
        mb_Exists = false;

        foreach (Touch o_Touch in Input.touches)
        {
            if (o_Touch.fingerId == mi_FingerId)
            {
                mv2_Position = o_Touch.position;
                // An ending touch still updates the position but no longer exists.
                mb_Exists = o_Touch.phase != TouchPhase.Ended && o_Touch.phase != TouchPhase.Canceled;
                return;
            }
        }
    }

    public override bool Exists()
    {
        return mb_Exists;
    }

    public override Vector2 GetPosition()
    {
        return mv2_Position;
    }
}
