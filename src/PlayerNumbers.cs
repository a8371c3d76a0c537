/*
 * Writes a player number into each child skinned-mesh material that has both _Number1 and
 * _Number2, as digit values plus texture offsets and start positions. It runs at Start and again
 * whenever UpdateMaterialProperties is called.
 */
using UnityEngine;

public class PlayerNumbers : MonoBehaviour
{
	public GameObject MeshRoot;

	public bool LeadingZero;
	
	public int PlayerNumber = 12;
	
	public float Number1StartPosition;
	
	public float Number2StartPosition = 0.36f; 
	
	public float NumberSingleStartPosition = 0.081f;
	
	public float Number1TextureOffset = 0.2f;
	
	public float Number2TextureOffset = 0.2f;
	
	// Use this for initialization
	public void Start ()
	{
		UpdateMaterialProperties();
	}
	
	public void UpdateMaterialProperties()
	{
		if(MeshRoot == null)
			return;
		
		SkinnedMeshRenderer[] renderers = MeshRoot.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		foreach(SkinnedMeshRenderer Ren in renderers)
		{
			if (Ren && Ren.material && Ren.material.HasProperty("_Number1") && Ren.material.HasProperty("_Number2"))
			{
				// This is the two-digit path. For example, 12 with offsets of 0.2 gives 1.2 and
				// 2.2. Only the last two digits are kept, so 123 writes 2 and 3.
				if (PlayerNumber > 9 || LeadingZero)
				{
					Ren.material.SetFloat("_Number1", (PlayerNumber / 10) % 10 + Number1TextureOffset);
					Ren.material.SetFloat("_Number2", (PlayerNumber) % 10 + Number2TextureOffset);
					
					Ren.material.SetFloat("_Number1Start", Number1StartPosition);
					Ren.material.SetFloat("_Number2Start", Number2StartPosition);
				}
				else
				{
					Ren.material.SetFloat("_Number1", 0f);
					// The offset is cast to int, so the default 0.2 adds nothing, and negative
					// numbers give 0.
					Ren.material.SetFloat("_Number2", (PlayerNumber > 0 ? PlayerNumber: 0) + (int)Number1TextureOffset);
					// The single digit uses NumberSingleStartPosition, while _Number1Start is set
					// one unit past it.
					Ren.material.SetFloat("_Number1Start", NumberSingleStartPosition + 1f);
					Ren.material.SetFloat("_Number2Start", NumberSingleStartPosition);
				}
			}
		}
	}
	
}
