using UnityEngine;

public class RBI15LogoMaterialBlend : MonoBehaviour {

	public float waitTime;
	public float materialBlendSpeed;
	public Material targetMaterial;
	public bool shaderSwitch;
	public Shader targetShader;

	bool play = true;

	//timing stuff
	float elapsedTime, startTime, totalInterp;

	bool animate = true;

	void Start ()
	{
		// init time
		startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (play)
		{
			elapsedTime = Time.time - startTime;
			
			// wait until time is up
			if ( elapsedTime >= waitTime && animate)
			{
				// interp toward target material
				float step = Time.deltaTime * materialBlendSpeed;
				totalInterp += step;

				// Blends from the current state each frame, so the curve eases in rather than
				// being linear.
				renderer.material.Lerp(renderer.material, targetMaterial, step);
				
				// switch shader
				if (shaderSwitch && totalInterp >= 1)
				{
					renderer.material.shader = targetShader;
					animate = false; // exit animate early, since we are done here
				}
			}
		}
		else
		{
			// When play is disabled the blend jumps straight to the target and the shader
			// switches.
			renderer.material.Lerp(renderer.material, targetMaterial, 1);
			renderer.material.shader = targetShader;
			animate = false;
		}

	}//end_Update

	//use to kill play forward with external control
	public void SetPlayEnabled(bool isEnabled)
	{
		play = isEnabled;
	}
}
