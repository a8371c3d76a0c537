using UnityEngine;

/// <summary>
/// The no-doubter home run camera: where it ends up behind home plate (metres, and an angle in
/// degrees around home plate mirrored to the side the ball went), its downward tilt and field of
/// view (degrees), and how long (seconds) the move takes.
/// </summary>
public class NoDoubterCameraConstants : ScriptableObject, GenericCameraConstants
{
    [SerializeField]
    private float _fieldOfView;
    [SerializeField]
    private float _horizontalDistance;
    [SerializeField]
    private float _verticalDistance;
    [SerializeField]
    private float _orientationXZ;
    [SerializeField]
    private float _cameraTilt;
    [SerializeField]
    private float _fadeDuration;

    public NoDoubterCameraConstants()
    {
        ResetConstantsToDefaults();
    }

    public void ResetConstantsToDefaults()
    {
        _fieldOfView = 50.0f;
        _horizontalDistance = 20.0f;
        _verticalDistance = 8.0f;
        _orientationXZ = 20.0f;
        _cameraTilt = -10.0f;
        _fadeDuration = 1.5f;
    }

    public float FieldOfView
    {
        get { return _fieldOfView; }
        set { _fieldOfView = value; }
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

    public float OrientationXZ { get { return _orientationXZ; } }

    public float CameraTilt { get { return _cameraTilt; } }

    public float FadeDuration { get { return _fadeDuration; } }
}
