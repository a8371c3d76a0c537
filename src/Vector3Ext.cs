using UnityEngine;

/// <summary>
/// Vector3 helpers for the ground plane: the XZ components become a Vector2's x and y.
/// </summary>
public static class Vector3Ext
{
    public static Vector2 ToVector2XZ(this Vector3 v)
    {
        return new Vector2(v.x, v.z);
    }

    public static Vector3 WithY(this Vector3 v, float y)
    {
        return new Vector3(v.x, y, v.z);
    }

    public static float DistanceTo(this Vector3 a, Vector3 b)
    {
        return (b - a).magnitude;
    }

    public static float SqrDistanceTo(this Vector3 a, Vector3 b)
    {
        return (b - a).sqrMagnitude;
    }

    /// <summary>
    /// Distance on the ground plane, ignoring height.
    /// </summary>
    public static float DistanceBetween_XZ(this Vector3 a, Vector3 b)
    {
        return (b.ToVector2XZ() - a.ToVector2XZ()).magnitude;
    }
}
