/// <summary>
/// Camera settings contract: field of view plus horizontal and vertical distances, with a reset to
/// defaults.
/// </summary>
public interface GenericCameraConstants
{
    void ResetConstantsToDefaults();

    float FieldOfView
    {
        get;
        set;
    }

    float HorizontalDistance
    {
        get;
        set;
    }

    float VerticalDistance
    {
        get;
        set;
    }
}
