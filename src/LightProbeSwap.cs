/*
 * Sets up the scene's global lighting data in Awake and clears it in OnDestroy. Awake sets the
 * lightmap mode, installs the probes if given, and then builds one LightmapData per index, pairing
 * the near and far textures at that index. OnDestroy resets the global probes and lightmaps based
 * on which of its own fields are non-null.
 */
using UnityEngine;
using System;

public class LightProbeSwap : MonoBehaviour {

	public LightProbes Probes;

	public LightmapsMode BakedMapMode = LightmapsMode.Directional;
	
	public Texture2D[] TexturesNear;
	public Texture2D[] TexturesFar;
	
	private LightmapData[] lightMaps;
	
	protected void Awake() 
	{
		LightmapSettings.lightmapsMode = BakedMapMode;
		
		// go ahead and pre-load the lightmaps passed in
		if(Probes != null) 
		{
			LightmapSettings.lightProbes = Probes;
		}
		
		if( (TexturesNear != null && TexturesNear.Length > 0) || 
		   (TexturesFar != null && TexturesFar.Length > 0) )
		{
			// make sure we grab the total size
			int totalSize = 0;
			
			if(TexturesNear != null)
			{
				totalSize = Math.Max(totalSize, TexturesNear.Length);
			}
			
			if(TexturesFar != null)
			{
				totalSize = Math.Max(totalSize, TexturesFar.Length);
			}
			
			// create the lightmaps
			lightMaps = new LightmapData[totalSize];
			// The array is as long as the longer texture list. For example, with 3 near and 1 far
			// textures there are 3 entries, and entries 1 and 2 have only a near texture.
			for(int i = 0; i < lightMaps.Length; ++i) 
			{
				lightMaps[i] = new LightmapData();
				if(TexturesNear != null && i < TexturesNear.Length) 
				{
					lightMaps[i].lightmapNear = TexturesNear[i];
				}
				
				if(TexturesFar != null && i < TexturesFar.Length)
				{
					lightMaps[i].lightmapFar = TexturesFar[i];
				}
			}
			
			LightmapSettings.lightmaps = lightMaps;
		}
	}
	
	protected void OnDestroy() 
	{
		if(Probes != null) 
		{
			LightmapSettings.lightProbes = null;
		}
		
		if(lightMaps != null) 
		{
			for(int i = 0; i < lightMaps.Length; ++i) 
			{
				lightMaps[i] = null;
			}
			
			lightMaps = null;
		}
		
		// This checks only for null, not for length, so empty arrays still clear the global
		// lightmaps.
		if(TexturesNear != null || TexturesFar != null) 
		{
			LightmapSettings.lightmaps = null;
		}
	}
	
}
