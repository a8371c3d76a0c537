/*
 * Applies a full-screen anti-aliasing material. When none is assigned, it loads a depth or color
 * FXAA material chosen by the quality level.
 */
using UnityEngine;

public class PostAntiAlias : MonoBehaviour
{
	public Material Algorithm = null;

	private bool loadedAlgorithm = false;

	public void Reload()
	{
		// Unloading and then re-choosing lets a changed quality level pick the other material.
		OnDestroy();
		Start();
	}

	void Start()
	{
		// If we don't have an algorithm, set it based on platform
		if (Algorithm == null)
		{
			if(GraphicsSettings.GetAntiAliasingQualityLevel() == GraphicsSettings.AntiAliasingQualityLevel.FXAA_Depth)
			{
				Algorithm = Resources.Load("Artwork/Effects/PostFX/FXAADepth") as Material;
			}
			else
			{
				Algorithm = Resources.Load("Artwork/Effects/PostFX/FXAAColor") as Material;
			}

			loadedAlgorithm = true;
		}
		else
		{
			loadedAlgorithm = false;
		}
	}

	void OnDestroy()
	{
		// Only a material this component loaded itself is unloaded; an assigned one is left alone.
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
			// Without a material, the frame is copied unchanged.
			Graphics.Blit(source, destination);
		}
		else
		{
			Graphics.Blit(source, destination, Algorithm);
		}
	}
}
