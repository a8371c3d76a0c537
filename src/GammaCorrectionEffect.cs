using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Gamma Correction")]
public class GammaCorrectionEffect : ImageEffectBase
{
	public float Gamma;

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		// The shader receives the reciprocal of Gamma. For example, 2 sends 0.5, and 0 gives
		// infinity.
		material.SetFloat("_Gamma", 1 / Gamma);
		Graphics.Blit(source, destination, material);
	}
}
