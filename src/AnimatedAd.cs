/*
 * Scrolls the main texture of chosen materials on this object's renderer in steps. Each checked
 * material slides its UV offset along x, y or both until it reaches a per-material limit, holds
 * for a randomized interval, then moves on to the next limit. Start sizes the per-material state
 * arrays. Update advances the offsets and writes them to the materials, then calls UpdateOffset to
 * decide pause and resume. UpdateMaterialList resizes that state when the material count changes.
 */
using UnityEngine;

public class AnimatedAd : MonoBehaviour {
	/* Used to indicate scroll direction of an ad. */
	public enum ScrollDirection{
		x,y,xy
	}
	/// <summary>
	/// One flag per material slot; only slots set true scroll.
	/// </summary>
	public bool[] checkboxes = new bool[1];
	private float[] pauseInterval;
	private bool[] pause;
	private float[] lastPause;
	/// <summary>
	/// Distance between pause points. One value serves all materials, and Update sets it from the
	/// scroll direction: 1 for x and xy, 0.25 for y.
	/// </summary>
	private float adLength = 1f;
	private float[] offset;
	private float[] offsetLimit;

	// User Adjustable Value
	public ScrollDirection direction = ScrollDirection.x;
	public float scrollSpeed = 0.15f;
	public float pauseIntervalBase = 3f;
	public float randomFactor = 1f;
	
	// Internal Constants
	private readonly string textureParameter = "_MainTex";
	private readonly float uvLimit = 1f;
	private readonly float horizontalLimit = 1f;
	private readonly float verticalLimit = 0.25f;
	
	// Default Values
	private readonly float defaultScrollSpeed = 0.15f;
	private readonly float defaultPauseInterval = 3f;
	
	// Update materials if there is a change
	public void UpdateMaterialList(){
		bool resetDefaults = false;

		bool[] tcheckboxes = checkboxes;
		bool[] tpause = pause;
		float[] tpauseInterval = pauseInterval;
		float[] tlastPause = lastPause;
		float[] toffset = offset;
		float[] toffsetLimit = offsetLimit;

		if(tcheckboxes == null || tpause == null || tpauseInterval == null || tlastPause == null || toffset == null || toffsetLimit == null){
			resetDefaults = true;
			Debug.LogWarning("Materials change detected on " + gameObject.name + ". Please check the Animated Ad settings for this object.");
		}

		checkboxes = new bool[renderer.sharedMaterials.Length];
		pause = new bool[renderer.sharedMaterials.Length];
		pauseInterval = new float[renderer.sharedMaterials.Length];
		lastPause = new float[renderer.sharedMaterials.Length];
		offset = new float[renderer.sharedMaterials.Length];
		offsetLimit = new float[renderer.sharedMaterials.Length];
		
		if(!resetDefaults){
			int count = Mathf.Min(checkboxes.Length, tcheckboxes.Length, tpause.Length, tpauseInterval.Length, tlastPause.Length, toffset.Length, toffsetLimit.Length);
			for(int i = 0; i < count; i += 1){
				checkboxes[i] = tcheckboxes[i];
				pause[i] = tpause[i];
				pauseInterval[i] = tpauseInterval[i];
				lastPause[i] = tlastPause[i];
				offset[i] = toffset[i];
				offsetLimit[i] = toffsetLimit[i];
			}
		}
	}

	// Tracks offset for a given material.
	private void UpdateOffset(){
		for(int i = 0; i < pause.Length; i += 1){
			if(pause[i] && Time.time - lastPause[i] > pauseInterval[i]){
				pause[i] = false;
				offsetLimit[i] += adLength;
			}
			if(offset[i] >= offsetLimit[i] && !pause[i]){
				pause[i] = true;
				lastPause[i] = Time.time;
			}
			
			if(offset[i] > uvLimit){
				offset[i] = 0;
			}
			if(offsetLimit[i] > uvLimit){
				offsetLimit[i] = adLength;
			}
		}
	}

	/* Methods below this point are Unity editor methods. */
	// Use this for unity initialization.
	void Start () 
	{
		pause = new bool[renderer.sharedMaterials.Length];
		pauseInterval = new float[renderer.sharedMaterials.Length];
		lastPause = new float[renderer.sharedMaterials.Length];
		offset = new float[renderer.sharedMaterials.Length];
		offsetLimit = new float[renderer.sharedMaterials.Length];
		// Spreads pause lengths so the materials don't pause in step; a base of 3 and a factor of
		// 1 give 3 to 4 seconds.
		for(int i = 0; i < pauseInterval.Length; i+= 1) pauseInterval[i] = pauseIntervalBase + UnityEngine.Random.Range(0f, randomFactor);
	}
	
	// This restores default values when the component is initialized
	void Reset(){
		scrollSpeed = defaultScrollSpeed;
		pauseIntervalBase = defaultPauseInterval;
		direction = ScrollDirection.x;
	}
	
	// This manages the scrolling state of the texture
	void Update()
	{
		for(int i = 0; i < checkboxes.Length; i += 1){
            if (i >= renderer.materials.Length)
            {
                continue;
            }

			// A paused or unchecked slot keeps its last offset; UpdateOffset below still runs the
			// pause timing for every slot.
			if(checkboxes[i] && !pause[i]){
				offset[i] += Time.deltaTime * scrollSpeed;
				Vector2 uvOffset = new Vector2(0, 0);
				
				switch(direction){
					case ScrollDirection.x:
						uvOffset = new Vector2(offset[i], 0);
						adLength = horizontalLimit;
						break;
					case ScrollDirection.y:
						uvOffset = new Vector2(0, offset[i]);
						adLength = verticalLimit;
						break;
					case ScrollDirection.xy:
						uvOffset = new Vector2(offset[i], offset[i]);
						adLength = horizontalLimit;
						break;
				}

				renderer.materials[i].SetTextureOffset(textureParameter, uvOffset);
			}
		}
		UpdateOffset();
	}
}
