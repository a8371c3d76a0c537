using UnityEngine;
using System;

/// <summary>
/// SceneRenderSettings holds the fog settings and calculates derived values.
/// It then applies the settings to the scene as global shader properties.
/// </summary>
[ExecuteInEditMode]
public class SceneRenderSettings : MonoBehaviour
{
    public UnityEngine.Color AmbientLight = UnityEngine.Color.black;
    public bool FogEnabled = false;
    public UnityEngine.Color FogColor = UnityEngine.Color.grey;
    public UnityEngine.FogMode FogFalloff = UnityEngine.FogMode.Linear;
    public SceneRenderSettings.FogPlaneSetting FogPlane = SceneRenderSettings.FogPlaneSetting.Camera;

    [Range(0, 1.0f)]
    public float FogDensityNear = 0.0f;
    [Range(0, 1.0f)]
    public float FogDensityFar = 0.5f;
    [Range(0, 1000.0f)]
    public float FogPlaneNear = 0.0f;
    [Range(0, 1000.0f)]
    public float FogPlaneFar = 300.0f;
    [Range(0, 1.0f)]
    public float FogLinearity = 0.0f;
    [Range(-100, 100)]
    public float FogCeiling = 0.0f;

    protected bool previousFogEnabled = false;
	protected UnityEngine.Color previousAmbientLight = UnityEngine.Color.black;
	protected UnityEngine.Color previousFogColor = UnityEngine.Color.grey;
	protected UnityEngine.FogMode previousFogMode = UnityEngine.FogMode.Linear;
    protected float previousFogDensity = 0.5f;
    protected float previousLinearFogStart = 0.0f;
    protected float previousLinearFogEnd = 300.0f;

    protected bool hasApplied = false;



    /// <summary>
    /// Unity-related Start. This applies the settings on start.
    /// </summary>
	protected void Start()
	{
        // Reset immediately, so the check below always passes and Start always applies.
        hasApplied = false;
		if (!hasApplied) 
		{
			ApplyToScene();
			hasApplied = true;	
		}
	}


    /// <summary>
    /// Unity-related OnDestroy.
    /// </summary>
    private void OnDestroy() { }


    /// <summary>
    /// Must be called after making changes to SceneRenderSettings to render the desired effects.
    /// </summary>
    public void ApplyToScene()
	{

        /*-----Handle Fog Density Settings-----*/
        float fogDensityScalarAtCamera = 0;
        float fogDensityScalarAtFog = 0;

        if (FogEnabled)
        {
            fogDensityScalarAtCamera = FogDensityNear;
            fogDensityScalarAtFog = FogDensityFar;
        }


        /*-----Handle Fog Plane Settings-----*/
        float fogPlaneSetting = 0;
        float fogStart = FogPlaneNear;
        float fogEnd = FogPlaneFar;
        // Ground mode shifts both plane distances by the ceiling, e.g. near 0, far 300, ceiling 10
        // gives start 10, range 300.
        if (FogPlane == SceneRenderSettings.FogPlaneSetting.Ground)
        {
            fogPlaneSetting = 1.0f;
            fogStart += FogCeiling;
            fogEnd += FogCeiling;
        }


        /*-----Apply Settings to Shader-----*/

        //properties[x=fogStart, y=fogRange, z=distanceFogDensity, w=linearity]
        Shader.SetGlobalVector("_FogProperties", new Vector4(fogStart, fogEnd - fogStart, fogDensityScalarAtCamera, FogLinearity));

        Shader.SetGlobalFloat("_FogPlane", fogPlaneSetting);
        // The far density rides in the colour's alpha channel rather than a separate property.
        Shader.SetGlobalColor("_FogColor", new UnityEngine.Color(FogColor.r, FogColor.g, FogColor.b, fogDensityScalarAtFog));
	}


    /// <summary>
    /// Use this function to toggle fog on and off. This does more than just FogEnabled = !FogEnabled. 
    /// It properly applies the setting to the scene.
    /// </summary>
    public void ToggleFog()
	{
		FogEnabled = !FogEnabled;
        ApplyToScene();
    }


    /// <summary>
    /// Returns whether fog is enabled.
    /// </summary>
    public bool IsFogEnabled()
    {
        return FogEnabled;
    }

    public enum FogPlaneSetting
    {
        Camera = 0,
        Ground = 1,       
    }
}
