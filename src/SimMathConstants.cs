using UnityEngine;

/// <summary>
/// Directions and points of the field in world space. Home plate is the origin; first base lies along
/// +X and third base along +Z, so the line to the pitcher's mound and second base runs diagonally
/// between them. Left and right are as seen by the pitcher facing home plate.
/// </summary>
public static class SimMathConstants
{
    private const float kHalfSqrt2 = 0.70710678f;

    public static readonly Vector3 HomePlatePosition = Vector3.zero;

    /// <summary>
    /// From home plate towards the mound and center field.
    /// </summary>
    public static readonly Vector3 InFrontOfHomePlate = new Vector3(kHalfSqrt2, 0.0f, kHalfSqrt2);

    /// <summary>
    /// From home plate towards the backstop.
    /// </summary>
    public static readonly Vector3 BehindHomePlate = new Vector3(-kHalfSqrt2, 0.0f, -kHalfSqrt2);

    /// <summary>
    /// The pitcher's left: the first-base side of home plate.
    /// </summary>
    public static readonly Vector3 LeftOfHomePlate = new Vector3(kHalfSqrt2, 0.0f, -kHalfSqrt2);
}
