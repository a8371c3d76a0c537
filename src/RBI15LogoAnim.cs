using UnityEngine;

public class RBI15LogoAnim : MonoBehaviour
{
	public float waitTime;
	public int numberOfFrames;
	public Vector2 rowsAndColumns;
	public float FPS;

	public bool loop;

	bool play = true;

	//playback
	float _timePerFrame;
	float _currentFrame = 1; // start at index 1 for zero-based math
	float _startTime;
	float _posX, _posY;
	float _row;
	float _column;

	void Start()
	{
		_startTime = Time.time;
		_timePerFrame = 1f/FPS;
		renderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(0,0));

		if (!play)
		{
			// Only runs when play starts false; as written play is always true in Start.
			_posX =  rowsAndColumns.y - 1.0f / (rowsAndColumns.y);
			_posY =  rowsAndColumns.x - 1.0f / (rowsAndColumns.x);
			renderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(_posX, _posY));
		}
	}
	
	// Update is called once per frame
	void Update () 
	{     
		// Frame time counts from the end of the wait, not from Start.
		if (play && Time.time - _startTime >= waitTime)
		{
			//animation is happening
			if (_currentFrame <= numberOfFrames)
			{   
				// The offset uses the row and column from the previous update, so it lags one
				// frame.
				_posX = _column / rowsAndColumns.y;
				_posY = _row / rowsAndColumns.x;
				
				float temp = Time.time - _startTime - waitTime;
				_currentFrame = Mathf.Floor(temp / _timePerFrame);
				
				_column = _currentFrame - 1;
				// The sheet is read as six columns wide regardless of rowsAndColumns, e.g. frame 8
				// is column 1 of row 1.
				_column = _column % 6;
				_row = Mathf.Floor((_currentFrame -1) / 6);
				
				// move the texture playback, scale
				renderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(_posX, -_posY));
			}


			if (loop && _currentFrame > numberOfFrames)
			{
				// Reset the counter and the start time so the next update counts frames from the
				// start of the animation again.
				_currentFrame = 1;
				_startTime = Time.time - waitTime;
			}
		}
	}//end_Update

	//use to kill play forward with external control
	public void SetPlayEnabled(bool isEnabled)
	{
		play = isEnabled;
	}
}
