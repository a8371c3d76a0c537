/*
 * Drives the glyphs around one side's team selector: the team scroll arrows, the home/away
 * indicator, the randomize button, the uniform picker and the multiplayer name tag. Arrow clicks
 * forward a -1 or +1 step to the team selection view for this glyph's side and play a short scale
 * pulse. SetUniformSelectGylphsActive switches the same arrows between changing team and changing
 * uniform. It hides the other glyphs and records their previous visibility in a dictionary so they
 * can be restored. A flag reports whether the home/away indicator pulse is still playing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;

namespace Game
{
	
public class TeamSelectGlyphContext : MonoBehaviour 
{
	#region Interface
	public TeamSide TeamSide
	{
		get{ return _teamSide;}
		// Setting the side also refreshes the side label; the getter returns the stored value
		// without reading the label.
		set{ _teamSide = value; _sideText.text = TeamSideExt.ToLocalizedString(value).ToUpperAndBold();}
	}
	
	public bool IsAnimating
	{
		get{ return _isAnimating; }
	}
	#endregion
	
	#region MonoBehaviour Messages
		
		void Start()
		{
			// The [b] tags are NGUI markup that bolds the localized label.
			_randomizeBtnLabel.text = "[b]" + UILocalization.kRandomizeTeam + "[/b]";
		}
 
		#endregion
	
	#region Public Methods
		public void SetTeamSelectGlyphsActive(bool isActive)
		{
			// Unity cannot start a coroutine on an inactive GameObject. An active object therefore
			// defers the colour change to the end of the frame, while an inactive one is
			// recoloured at once with the same colours.
			if (gameObject.activeSelf)
				StartCoroutine(WaitUntilEndOfFrameToRender(isActive));
			else
			{
				if (isActive)
				{
					_upArrow.color = kArrowActiveColor;
					_downArrow.color = kArrowActiveColor;
					_playerTag.color = kArrowActiveColor; 
				}
				else
				{
					_upArrow.color = kArrowInActiveColor;
					_downArrow.color = kArrowInActiveColor;
					_playerTag.color = kInActivePlayerColor;

				}
			}		
		
		}

		public void SetMultiplayerGlyphsActive(GameFramework.Device playerDevice)
		{
			_mpGTBacking.SetActive(true);
			_mpGTLabel.gameObject.SetActive(true);
			_mpGTLabel.text = MenuComponent.GetDeviceName(playerDevice);
		}
		
		public void SetMultiplayerGlyphsActive(string name)
		{
			_mpGTBacking.SetActive(true);
			_mpGTLabel.gameObject.SetActive(true);
			_mpGTLabel.text = name;
		}
		
		public void SetMultiplayerGlyphsInactive()
		{
			_mpGTBacking.SetActive(false);
			_mpGTLabel.gameObject.SetActive(false);
        }
		
		/// <summary>
		/// Waits until the current frame has been rendered, then applies the active or inactive
		/// colours exactly as the immediate path does.
		/// </summary>
		private IEnumerator WaitUntilEndOfFrameToRender(bool isActive)
		{
			
			yield return new WaitForEndOfFrame();
			if(isActive)
		     {
				_upArrow.color = kArrowActiveColor;
				_downArrow.color = kArrowActiveColor;
				_playerTag.color = kArrowActiveColor; 
			}
			else
			{
				_upArrow.color = kArrowInActiveColor;
				_downArrow.color = kArrowInActiveColor;
				_playerTag.color = kInActivePlayerColor;

			}    		
		}
	
		
		private void SetActiveAndRecordPrevious(GameObject obj, bool active)
		{
			// Dictionary.Add throws when the object is already recorded, so uniform mode must be
			// turned off before it is turned on again.
			_previouslyActive.Add(obj, obj.activeSelf);
			obj.SetActive(active);
		
		}
	
		public void SetUniformSelectGylphsActive(bool isActive)
		{
		
			_uniformObj.SetActive(isActive);
		
			if(isActive)
			{
				SetActiveAndRecordPrevious(_homeAwayObj, false);
				SetActiveAndRecordPrevious(_randomizeBtn.gameObject, false);
				SetActiveAndRecordPrevious(_sideObj, false);
				SetActiveAndRecordPrevious(_upArrow.gameObject, true);
				SetActiveAndRecordPrevious(_downArrow.gameObject, true);
				
				// Clearing before adding leaves each arrow with only the uniform handler; without
				// it a click would also change the team.
				_upArrow.gameObject.GetComponent<UIButton>().onClick.Clear();
				_downArrow.gameObject.GetComponent<UIButton>().onClick.Clear();
				
				EventDelegate.Add(_upArrow.gameObject.GetComponent<UIButton>().onClick, OnScrollUpUniformClicked);
				EventDelegate.Add(_downArrow.gameObject.GetComponent<UIButton>().onClick, OnScrollDownUniformClicked);
				
			}
			else
			{
				// Restores each glyph to the visibility it had before uniform mode, then empties
				// the record so the next activation can add the same objects again.
				foreach(KeyValuePair<GameObject, bool> obj in _previouslyActive)
				{
					obj.Key.SetActive(obj.Value);
				}
				
				_previouslyActive.Clear();
				
				_upArrow.gameObject.GetComponent<UIButton>().onClick.Clear();
				_downArrow.gameObject.GetComponent<UIButton>().onClick.Clear();
				
				// Rewires the arrows back to team scrolling.
				EventDelegate.Add(_upArrow.gameObject.GetComponent<UIButton>().onClick, OnScrollUpClicked);
				EventDelegate.Add(_downArrow.gameObject.GetComponent<UIButton>().onClick, OnScrollDownClicked);
				
			}
		}

		public void SetUniformLabel(string labelText)
		{
			_uniformTypeLabel.text = labelText.ToUpperAndBold();
		}

		public void SetSelectLabel(string labelText)
		{
			_uniformSelectLabel.text = labelText.ToUpperAndBold();
		}
	
		public void SetPlatformAtlas(UIAtlas atlas)
		{
			_uniformSelectPrompt.atlas = atlas;
			_sideObj.GetComponent<UISprite>().atlas = atlas;
			// Resizes both sprites to the native size of their sprites in the new atlas.
			_uniformSelectPrompt.MakePixelPerfect();
			_sideObj.GetComponent<UISprite>().MakePixelPerfect();
		}
	
			
		public void ToggleSide(bool sidePressed)
		{
			if(_sideText.gameObject != null)
			{
                // Any side other than Home, including None, becomes Home; the label is updated
                // before the stored side changes.
                if (_teamSide == TeamSide.Home)
                {
                    _sideText.text = TeamSideExt.ToLocalizedString(TeamSide.Away).ToUpperAndBold();
					_teamSide = TeamSide.Away;
                }
                else
                {
                    _sideText.text = TeamSideExt.ToLocalizedString(TeamSide.Home).ToUpperAndBold();
					_teamSide = TeamSide.Home;
                }
				
				OnIndicatorPressed(sidePressed);
			}
		}

		public void ScrollUp()
		{
			// Resetting to unit scale first makes each press start the pulse from rest; the tween
			// grows the arrow to 1.5 over 0.1 seconds.
			_upArrow.gameObject.transform.localScale = Vector3.one;
			TweenScale scaleUp = TweenScale.Begin(_upArrow.gameObject, kButtonPressAnimDuration, kButtonPressedMaxScale);
			scaleUp.PlayForward();
			// The one-shot callback runs once when the grow tween finishes and then shrinks the
			// arrow back.
			EventDelegate.Add(scaleUp.onFinished, ScrollUpFinished, true);
		}
		
		void ScrollUpFinished()
		{
			// Snaps to the peak scale before tweening back to 1 over the same 0.1 seconds.
			_upArrow.gameObject.transform.localScale = kButtonPressedMaxScale;
			TweenScale.Begin(_upArrow.gameObject, kButtonPressAnimDuration, Vector3.one);
		}
		
		public void ScrollDown()
		{
			TweenScale scaleDown = TweenScale.Begin(_downArrow.gameObject, kButtonPressAnimDuration, kButtonPressedMaxScale);
			scaleDown.PlayForward();
			EventDelegate.Add(scaleDown.onFinished, ScrollDownFinished, true);
		}
	
		public void HideTeamSelectArrows()
		{
			_upArrow.gameObject.SetActive(false);
			_downArrow.gameObject.SetActive(false);
		}
	
		public void HideHomeAndAwayArrows()
		{
			_sideObj.SetActive(false);
		}
	
		public void HideHomeAndAwayBox()
		{
			_homeAwayObj.SetActive(false);
		}

		public void DisableHomeAwayButton()
		{
			if(_homeAwayObj.GetComponent<UIButton>() != null)
			{
				_homeAwayObj.GetComponent<UIButton>().isEnabled = false;
			}
		}
		
		public void HideRandomizeButton()
		{
			if(_randomizeBtn.GetComponent<UIButton>() != null)
			{
				_randomizeBtn.gameObject.SetActive(false);
			}
		}
		
		void ScrollDownFinished()
		{
			_downArrow.gameObject.transform.localScale = kButtonPressedMaxScale;
			TweenScale.Begin(_downArrow.gameObject, kButtonPressAnimDuration, new Vector3(1f, 1f, 1f));
		}
		
		void OnIndicatorPressed(bool sidePressed)
		{
			if(sidePressed)
			{
				// The flag stays set through both halves of the 1.15 pulse and is cleared only
				// when the shrink tween finishes. With sidePressed false no pulse plays and the
				// flag is left as it was.
				_isAnimating = true;
				TweenScale tweenUp = TweenScale.Begin(_sideObj.gameObject, kButtonPressAnimDuration, kSideTextMaxScale);
				EventDelegate.Add(tweenUp.onFinished, OnIndicatorPressedFinished, true);
			}
		}
		
		void OnIndicatorPressedFinished()
		{
			TweenScale tweenDown = TweenScale.Begin(_sideObj.gameObject, kButtonPressAnimDuration, Vector3.one);
			EventDelegate.Add(tweenDown.onFinished, OnAnimationFinished, true);
		}
		
		void OnAnimationFinished()
		{
			_isAnimating = false;
		}

		public void OnHomeAwayToggled()
		{
			// The view receives the primary device and this glyph's serialized side.
			UIScreenFactory.TeamSelectionViewInstance.ToggleTeamSides(
				UIScreenFactory.TeamSelectionViewInstance.PrimaryDevice, _side);
		}
		
		public void OnRandomizeTeam()
		{
			UIScreenFactory.TeamSelectionViewInstance.Randomize(
				UIScreenFactory.TeamSelectionViewInstance.PrimaryDevice, _side);
		}
		
		public void OnScrollUpClicked()
		{
			// Up steps the team by -1 and down by +1, each followed by the arrow pulse.
			UIScreenFactory.TeamSelectionViewInstance.ChangeTeam(_side, -1);
			ScrollUp();
		}
		
		public void OnScrollDownClicked()
		{
			UIScreenFactory.TeamSelectionViewInstance.ChangeTeam(_side, 1);
			ScrollDown();
		}
		
		public void OnScrollUpUniformClicked()
		{
		
			UIScreenFactory.TeamSelectionViewInstance.ChangeUniform(_side, -1);
			ScrollUp();
		}
		
		public void OnScrollDownUniformClicked()
		{
		
			UIScreenFactory.TeamSelectionViewInstance.ChangeUniform(_side, 1);
			ScrollDown();
		}

		public void DisableSideToggle()
		{
			_sideToggleButton.gameObject.SetActive(false);
		}

	#endregion
		


	#region Serialized Data
		[SerializeField]private UILabel _sideText;
		[SerializeField]private UISprite _upArrow;
		[SerializeField]private UISprite _downArrow;
		[SerializeField]private GameObject _uniformObj;
		[SerializeField]private UILabel _uniformTypeLabel;
		[SerializeField]private UISprite _uniformSelectPrompt;
		[SerializeField]private GameObject _mpGTBacking;
		[SerializeField]private UILabel _mpGTLabel;
		[SerializeField]private Vector3 kSideTextScaledPosition;
		[SerializeField]private Vector3 kSideTextOriginalPosition;
		/// <summary>
		/// The selector this glyph belongs to; it is passed to every team selection view call in
		/// this class.
		/// </summary>
		[SerializeField]private eTeamSelectSide _side;
		[SerializeField]private UILabel _uniformSelectLabel;
		[SerializeField]private UIButton _sideToggleButton;
		[SerializeField]private UIButton _randomizeBtn;
		[SerializeField]private UILabel _randomizeBtnLabel;
	#endregion
	
	#region Private Data Members
	/// <summary>
	/// Starts as None, so the first ToggleSide call switches to Home.
	/// </summary>
	TeamSide _teamSide = TeamSide.None;
	private bool _isAnimating;
	
	[SerializeField] private UISprite _playerTag;
	[SerializeField] private GameObject _homeAwayObj;
	[SerializeField] private GameObject _sideObj;
	
	private readonly float kButtonPressAnimDuration = 0.1f;
	private readonly Vector3 kButtonPressedMaxScale = new Vector3(1.5f, 1.5f, 1.5f);
	private readonly Vector3 kSideTextMaxScale = new Vector3(1.15f, 1.15f, 1.15f);
	private readonly Color kArrowActiveColor = new Color(24.0f/256.0f, 148.0f/256.0f, 253.0f/256.0f, 1.0f);
	/// <summary>
	/// Components are divided by 256; the inactive arrow alpha of 50/256 is about 0.2, so inactive
	/// arrows are mostly transparent.
	/// </summary>
	private readonly Color kArrowInActiveColor = new Color(225.0f/256.0f, 225.0f/256.0f, 225.0f/256.0f, 050.0f/256.0f);
	private readonly Color kInActivePlayerColor = new Color(110.0f/256.0f, 112.0f/256.0f, 112.0f/256.0f, 1);
	
	/// <summary>
	/// The visibility each glyph had before uniform mode hid or showed it, keyed by GameObject.
	/// </summary>
	Dictionary<GameObject, bool> _previouslyActive = new Dictionary<GameObject, bool>();
	#endregion
	
	 }
}
