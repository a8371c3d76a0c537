/*
 * Scrolls the _MainTex offset of a material along U, V or both according to elapsed time, updating
 * on alternate frames.
 */
using UnityEngine;

public class ScrollingAd : MonoBehaviour {
	[UnityEngine.SerializeField]
	private float _scrollSpeed = 0.5f;
	[UnityEngine.SerializeField]
	private bool _scrollU;
	[UnityEngine.SerializeField]
	private bool _scrollV;
	
	[UnityEngine.SerializeField]
	private UnityEngine.Material _matToScroll;
	
	int _tick = 0;
	
	
	Vector2 _texOffset;
	
	// Use this for initialization
	void Start () {
		_texOffset = new Vector2(0,0);
	}
	
	// Update is called once per frame
	void Update () {
		++_tick;
		if(_tick % 2 == 0)
			return;
	
		// Wraps the offset into [0,1). For example, at Time.time 3 and speed 0.5, 1.5 % 1 gives
		// 0.5.
		float fOffset =  Time.time * _scrollSpeed % 1;
		
		if(_scrollU || _scrollV)
		{
			if(_scrollU && _scrollV)
			{
				_texOffset.x = fOffset;
				_texOffset.y = fOffset;
			}
			else if(_scrollU)
			{
				_texOffset.x = fOffset;
				_texOffset.y = 0;
			}
			else if(_scrollV)
			{
				_texOffset.x = 0;
				_texOffset.y = fOffset;
			}
				
			_matToScroll.SetTextureOffset("_MainTex", _texOffset);
			// Tick is always odd here, so wrapping by the even number 50 keeps the
			// skip-every-other-frame pattern. For example, 51 becomes 1.
			_tick %= 50;
		}
	}
}
