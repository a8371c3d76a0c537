using UnityEngine;

public class PostBoundaryBlur : MonoBehaviour
{
	public Material Algorithm = null;
	public MeshFilter BlurBox = null;

	private bool loadedAlgorithm = false;

	public void Reload()
	{
		OnDestroy();
		Start();
	}

	void Start()
	{
		// If we don't have an algorithm, set it based on platform
		if (Algorithm == null)
		{
			if(GraphicsSettings.UseHighPostProcessing())
			{
				Algorithm = Resources.Load("Artwork/Effects/PostFX/AlphaBlurHigh") as Material;
			}
			else if(GraphicsSettings.UseMediumPostProcessing())
			{
				Algorithm = Resources.Load("Artwork/Effects/PostFX/AlphaBlurMid") as Material;
			}
			else
			{
				Algorithm = Resources.Load("Artwork/Effects/PostFX/AlphaBlur") as Material;
			}

			// Add 1 and multiply -1 map a coordinate v to 1 - v, flipping it; 0 and 1 leave it
			// unchanged.
			if (GraphicsSettings.ShouldForceInverted())
			{
				// These values are written into the shared loaded asset, so every user of that
				// material sees them.
				Algorithm.SetFloat("_ScreenOrientationCompensationAdd", 1);
				Algorithm.SetFloat("_ScreenOrientationCompensationMult", -1);
			}
			else
			{
				Algorithm.SetFloat("_ScreenOrientationCompensationAdd", 0);
				Algorithm.SetFloat("_ScreenOrientationCompensationMult", 1);
			}
			loadedAlgorithm = true;
		}
		else
		{
			loadedAlgorithm = false;
		}

		// If we have a Boundary Blur model set, set the culling bounds to our infinity constant
		// This allows our boundary to never cull, which is what we want <for now>
		if (BlurBox != null)
		{
			// Huge bounds centred at the origin keep the blur mesh from ever being culled.
			BlurBox.mesh.bounds = new Bounds(Vector3.zero, Vector3.one * float.MaxValue);
		}
	}

	void OnDestroy()
	{
		// Only a material loaded in Start is unloaded; one assigned in the inspector is left
		// alone.
		if (Algorithm != null && loadedAlgorithm)
		{
			Resources.UnloadAsset(Algorithm);
			Algorithm = null;
		}
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if (Algorithm == null)
		{
			Graphics.Blit(source, destination);
		}
		else
		{
			Graphics.Blit(source, destination, Algorithm);
		}
	}
}
