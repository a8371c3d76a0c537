/*
 * Each SwapMaps call moves the crowd material from sit to med to cheer and back, setting the main
 * texture and its matching _TeamTex mask together.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class CrowdAnimationTest : MonoBehaviour {
	
	public Texture2D sitTexture;
	public Texture2D sitTextureMask;
	
	public Texture2D medTexture;
	public Texture2D medTextureMask;
	
	public Texture2D cheerTexture;
	public Texture2D cheerTextureMask;
	
	public Material crowdMaterial;

	protected void Start () {
	}
	
	public void SwapMaps(){
		
		// Any other main texture, cheer or none, resets to sit.
		if(crowdMaterial.mainTexture == sitTexture){
			//now change to med
			crowdMaterial.mainTexture = medTexture;
			crowdMaterial.SetTexture("_TeamTex", medTextureMask);
		} else if(crowdMaterial.mainTexture == medTexture){
			//now change to cheer
			crowdMaterial.mainTexture = cheerTexture;
			crowdMaterial.SetTexture("_TeamTex", cheerTextureMask);
		} else {
			//now change to sit only
			crowdMaterial.mainTexture = sitTexture;
			crowdMaterial.SetTexture("_TeamTex", sitTextureMask);
		}
		
	}

}
