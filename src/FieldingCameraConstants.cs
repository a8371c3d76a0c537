/*
 * Holds the fielding camera's field of view, horizontal and vertical distances, near clipping
 * distance and an XZ orientation as a ScriptableObject implementing GenericCameraConstants; the
 * constructor seeds defaults and the properties read and write each value.
 */
using UnityEngine;

public class FieldingCameraConstants : ScriptableObject, GenericCameraConstants
{
    [SerializeField]
    private float _fieldOfView;
    [SerializeField]
    private float _horizontalDistance;
    [SerializeField]
    private float _verticalDistance;

    [SerializeField]
    private float _nearClippingPlaneDistance = .1f;

    /// <summary>
    /// Not serialized, so only the constructor's reset and the setter give it a value.
    /// </summary>
    private Vector3 _orientationXZ;

    public FieldingCameraConstants()
    {
        ResetConstantsToDefaults();
    }

    public void ResetConstantsToDefaults()
    {
        _fieldOfView = 20.0f;
        _horizontalDistance = 59.2f;
        _verticalDistance = 41.5f;
        _orientationXZ = SimMathConstants.InFrontOfHomePlate;
    }

    //
    // Interface for GenericCameraConstants
    //

    public float FieldOfView
    {
        get { return _fieldOfView; }
        set
        {
            // Out-of-range values are dropped silently: setting 0 or 180 leaves the previous
            // angle, such as the default 20, in place.
            if (value > 0 && value < 180)
            {
                _fieldOfView = value;
            }
        }
    }

    public float HorizontalDistance
    {
        get { return _horizontalDistance; }
        set { _horizontalDistance = value; }
    }

    public float VerticalDistance
    {
        get { return _verticalDistance; }
        set { _verticalDistance = value; }
    }

    public float NearClippingPlaneDistance
    {
        get { return _nearClippingPlaneDistance; }
        set { _nearClippingPlaneDistance = value; }
    }

    public Vector3 OrientationXZ
    {
        get { return _orientationXZ; }
        set { _orientationXZ = value; }
    }
}
