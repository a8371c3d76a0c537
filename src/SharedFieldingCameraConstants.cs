/*
 * An asset of four fielding-camera float settings whose defaults are set in code by
 * ResetConstantsToDefaults, which the constructor calls.
 */
using UnityEngine;

public class SharedFieldingCameraConstants : ScriptableObject
{
    [SerializeField]
	public float FadeToInfieldDuration;

	[SerializeField]
	public float MaxFieldingCameraAngle;

	[SerializeField]
	public float MaximumBackwardsTravel;

    [SerializeField]
    public float InfieldHitThreshold;

	public SharedFieldingCameraConstants()
	{
		ResetConstantsToDefaults();
	}

	public void ResetConstantsToDefaults()
	{
		// Overwrites all four fields at once.
		FadeToInfieldDuration = 4.0f;
		MaxFieldingCameraAngle = 50.0f;
		MaximumBackwardsTravel = 14.0f;
        InfieldHitThreshold = 30.0f;
    }
}
