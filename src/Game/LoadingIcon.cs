using UnityEngine;

namespace Game
{
	public class LoadingIcon : MonoBehaviour
	{
		[SerializeField] private UISprite[]	_sprites;
		[SerializeField] private UILabel _savingLabel;
		[SerializeField] private UILabel _loadingLabel;
		[SerializeField] private bool _showSavingLabel = false;
		[SerializeField] private bool _showLoadingLabel = true;
		[SerializeField] private Color _loadColor1 = Color.blue;
		[SerializeField] private Color _loadColor2 = Color.grey;
		[SerializeField] private float _loadBarSpeed = 0.5f;
		[SerializeField] private int _loadBarNum = 3;
		private float _timeCounter = 0;
		private int _latestBarIndex = 0;

		/// <summary>
		/// Setting this shows the loading label and hides the saving label, or the reverse. It
		/// never changes _showSavingLabel.
		/// </summary>
		public bool ShowLoadingLabel
		{
			get
			{
				return _showLoadingLabel;
			}
			set
			{
				_showLoadingLabel = value;
				//Generally these should be reversed...but still checking for safety
				if( _savingLabel != null )
				{
					_savingLabel.gameObject.SetActive( !_showLoadingLabel );
				}
				if( _loadingLabel != null )
				{
					_loadingLabel.gameObject.SetActive( _showLoadingLabel );
				}
			}
		}

		/// <summary>
		/// This is the mirror of ShowLoadingLabel. It never changes _showLoadingLabel.
		/// </summary>
		public bool ShowSavingLabel
		{
			get
			{
				return _showSavingLabel;
			}
			set
			{
				_showSavingLabel = value;
				//Generally these should be reversed...but still checking for safety
				if( _savingLabel != null )
				{
					_savingLabel.gameObject.SetActive( _showSavingLabel );
				}
				if( _loadingLabel != null )
				{
					_loadingLabel.gameObject.SetActive( !_showSavingLabel );
				}
			}
		}

		// Use this for initialization
		protected void Awake()
		{
			//Only show one of the 2 label types
			if( _showLoadingLabel )
			{
				// When both flags are set, the loading label wins.
				ShowLoadingLabel = true;
			}
			else if( _showSavingLabel )
			{
				ShowSavingLabel = true;
			}
			else
			{
				if( _savingLabel != null )
				{
					_savingLabel.gameObject.SetActive( false );
				}
				if( _loadingLabel != null )
				{
					_loadingLabel.gameObject.SetActive( false );
				}
			}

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
			// Lights the first _loadBarNum sprites and leaves _latestBarIndex on the last lit one.
			// Example: with 3 bars, sprites 0 to 2 are lit and the index is 2.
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
				// Steps back _loadBarNum places, with wraparound, to reach the sprite that goes
				// dark. Example: 5 sprites, 3 bars and a head at 0 give 2.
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
				// The head and tail cannot be the same sprite unless _loadBarNum equals the sprite
				// count. In that case the head is set and then greyed again.
				_sprites[lastBarIndex].color = _loadColor2;
			}
		}
	}
}
