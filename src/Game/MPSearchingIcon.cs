using UnityEngine;
using Game;

namespace Game
{
	/// <summary>
	/// Uses the same rotating bar animation as LoadingIcon, but without labels.
	/// </summary>
	public class MPSearchingIcon : MonoBehaviour
	{
		[SerializeField] private UISprite[]	_sprites;
		
		[SerializeField] private Color _loadColor1				= Color.blue;
		[SerializeField] private Color _loadColor2				= Color.grey;
		[SerializeField] private float _loadBarSpeed			= 0.5f;
		[SerializeField] private int _loadBarNum				= 3;
		private float _timeCounter = 0;
		private int _latestBarIndex = 0;
	
		
		// Use this for initialization
		protected void Awake()
		{
			//Check that looping variable will not be outside the array
			if( _loadBarNum > _sprites.Length )
			{
				// If more bars are requested than there are sprites, it falls back to a single lit
				// bar.
				_loadBarNum = 1;
			}
		
			//Setup the loading bar on visible
			_timeCounter = Time.fixedTime;
			_latestBarIndex = 0;
			for( int i = 0; i < _sprites.Length; i++ )
			{
				if( i < _loadBarNum )
				{
					_sprites[i].color = _loadColor1;
					_latestBarIndex = i;
				}
				else
				{
					_sprites[i].color = _loadColor2;
				}
			}
		}
	
		// Update is called once per frame
		protected void Update()
		{
			//Check to see if it is time to move the loading bar to next left
			if( Time.fixedTime - _timeCounter > _loadBarSpeed )
			{
				//Reset counter
				_timeCounter = Time.fixedTime;
			
				//Move bar to direction
				++_latestBarIndex;
				if( _latestBarIndex >= _sprites.Length )
				{
					_latestBarIndex = 0;
				}
			
				//Find last bar
				int lastBarIndex = _latestBarIndex;
				// Steps back _loadBarNum places, with wraparound, to find the sprite to grey out.
				// This keeps exactly _loadBarNum sprites lit.
				for( int i = 0; i < _loadBarNum; i++ )
				{
					--lastBarIndex;
					if( lastBarIndex < 0 )
					{
						lastBarIndex = _sprites.Length - 1;
					}
				}
			
				//Change bar colors
				_sprites[_latestBarIndex].color = _loadColor1;
				_sprites[lastBarIndex].color = _loadColor2;
			}
		}
	}
}
