using UnityEngine;


public class TextureFlipper : MonoBehaviour{
	
	/// <summary>
	/// Set the time frame between textures
	/// </summary>
	public float FrameDuration = 1.0f;
	
	/// <summary>
	/// Ping Pong the frames. For a loop, we don't want the first and last frame to be the same.
	/// </summary>
	public bool PingPong = true;
	
	/// <summary>
	/// The ofset (in frames) at which we begin, time is based a 0
	/// </summary>
	public int FrameOffset;

	/// <summary>
	/// Will randomize the offset at startup
	/// </summary>
	public bool RandomOffset;

	/// <summary>
	/// The flip textures.
	/// </summary>
	public Texture[] FlipTextures;
	
	/// <summary>
	/// The Material that will change its maintexture
	/// </summary>
	public Material FlipMaterial;

	protected void Start()
	{
		if (RandomOffset && FlipTextures != null)
		{
			FrameOffset = Random.Range(0, FlipTextures.Length);
		}
	}

	protected void OnDestroy()
	{
		if (FlipMaterial != null)
		{
			FlipMaterial.mainTexture = null;
		}
	}

	protected void Update(){

		// Time since startup, not since Start, so all flippers with the same offset stay in step.
		float frame = (float)Time.time/FrameDuration;
	
		int l1 = FlipTextures.Length;
		int l2 = l1;
		// Ping-pong walks 0..n-1..1 without repeating the ends, e.g. 4 textures give a cycle of 6.
		if (PingPong && l2 > 2)
			l2 += l2 - 2;
	
		int index = ((int)frame + FrameOffset) % l2;
		// Indices past the last texture count back down, e.g. with 4 textures index 4 maps to 2.
		if (PingPong && index >= l1)
			index = l2 - index;
	
		FlipMaterial.mainTexture = FlipTextures[index];
	}
	
	
}
