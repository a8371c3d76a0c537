using UnityEngine;

public class RBI15IntroMaterialAnim : MonoBehaviour 
{
	public float waitTime;
	public float animSpeed;
	
	public int materialIndex;
	
	// color value stuff
	float elapsedTime;
	float startTime;
	float colorValue;
	/// <summary>
	/// Colour is clamped to 0..0.8, with green and blue trailing red by small offsets.
	/// </summary>
	float minValue = 0f; // (0-1)
	public float startValue = 0f;
	
	float greenOffset = 0.02f;
	float blueOffset = 0.078f;
	
	float maxValue = 0.8f; // (0-1)
	
	void Start() 
	{
		// init time
		 startTime = Time.time;
		 colorValue = startValue;
		 // Renderer.materials returns instance copies, so the shared material stays untouched.
		 this.renderer.materials[materialIndex].color = new Color(colorValue, colorValue - greenOffset, colorValue - blueOffset, 1f);
	}
	
	// Update is called once per frame
	void Update () 
	{
		elapsedTime = Time.time - startTime;
		
		// wait to update color value
		if ( elapsedTime >= waitTime)
		{
			// increment color value
			colorValue += Time.deltaTime * animSpeed;
			
			// clamp color value
			colorValue = Mathf.Clamp(colorValue, minValue, maxValue);
			
			// change color
			this.renderer.materials[materialIndex].color = new Color(colorValue, colorValue - greenOffset, colorValue - blueOffset, 1f);
		}
	}//end_Update
	
	
}
