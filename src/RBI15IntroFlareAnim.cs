using UnityEngine;

public class RBI15IntroFlareAnim : MonoBehaviour 
{
	public float waitTime;
	public float animSpeed;
	public float selfDestructTime;
	
	float elapsedTime;
	float startTime;
	float value;
	
	void Start() 
	{
		// init time
		 startTime = Time.time;
		 value = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The flare stays dark until waitTime and is destroyed at selfDestructTime.
		elapsedTime = Time.time - startTime;
		
		// wait to update brightness value
		if ( elapsedTime >= waitTime)
		{
			// increment brightness value
			value += Time.deltaTime * animSpeed;
			
			// change brightness
			gameObject.GetComponent<LensFlare>().brightness = value;
		}
		
		// self destruct
		if (elapsedTime >= selfDestructTime)
		{
			Destroy(gameObject);
		}
	}//end_Update
	
	
	
}
