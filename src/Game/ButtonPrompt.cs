/*
 * Sets up an on-screen button prompt's look from its place in a row of prompts. SetSprite hides
 * the sprite and label at once. A coroutine then waits one frame and fills any unset sprite,
 * button or label reference from the children. It then re-enables both widgets and picks sprite
 * names for the chosen position. SetUsable tints the sprite and label white or with the inactive
 * colors, and Width and Height report the sprite's size.
 */
using UnityEngine;
using System.Collections;

namespace Game
{
	public class ButtonPrompt : MonoBehaviour
	{
		public enum Position
		{
			Left = 0,
			Center,
			Right,
			CenterAlone,
		}
		
		public PromptType Type;
		public string Label;
		
		/// <summary>
		/// Assigns only Type and Label; the widget references come from the inspector or are looked
		/// up later by the coroutine.
		/// </summary>
		public ButtonPrompt(PromptType type, string label)
		{
			this.Type = type;
			this.Label = label;
		}
		
		[SerializeField]
		UILabel _uiLabel;

		public UILabel TextField {
			get {
				return _uiLabel;
			}
			set {
				_uiLabel = value;
			}
		}

		[SerializeField]
		UISprite _uiSprite;

		public UISprite Sprite {
			get {
				return _uiSprite;
			}
			set {
				_uiSprite = value;
			}
		}

		[SerializeField]
		UIButton _uiButton;
		
		public UIButton Button {
			get
			{
				return _uiButton;
			}
			set 
			{
				_uiButton = value;
			}
		}

		/// <summary>
		/// Sprite names used by the Left case and reused by the Right case, which mirrors the
		/// object instead of having its own art.
		/// </summary>
		[SerializeField]
		string _uiSpriteLeft;

		public string SpriteLeft {
			get {
				return _uiSpriteLeft;
			}
			set {
				_uiSpriteLeft = value;
			}
		}

		[SerializeField]
		string _uiSpriteLeftPressed;

		public string SpriteLeftPressed {
			get {
				return _uiSpriteLeftPressed;
			}
			set {
				_uiSpriteLeftPressed = value;
			}
		}

		[SerializeField]
		string _uiSpriteCenter;

		public string SpriteCenter {
			get {
				return _uiSpriteCenter;
			}
			set {
				_uiSpriteCenter = value;
			}
		}

		[SerializeField]
		string _uiSpriteCenterPressed;

		public string SpriteCenterPressed {
			get {
				return _uiSpriteCenterPressed;
			}
			set {
				_uiSpriteCenterPressed = value;
			}
		}

		[SerializeField]
		string _uiSpriteCenterAlone;

		public string SpriteCenterAlone {
			get {
				return _uiSpriteCenterAlone;
			}
			set {
				_uiSpriteCenterAlone = value;
			}
		}

		[SerializeField]
		string _uiSpriteCenterAlonePressed;

		public string SpriteCenterAlonePressed {
			get {
				return _uiSpriteCenterAlonePressed;
			}
			set {
				_uiSpriteCenterAlonePressed = value;
			}
		}

		[SerializeField]
		Color _inactiveTextColor;

		[SerializeField]
		Color _inactiveSpriteColor;
		
		public float Width
		{
			get 
			{
				return _uiSprite.width;
			}
		}
		
		public float Height
		{
			get 
			{
				return _uiSprite.height;
			}
		}

		/// <summary>
		/// Hiding both widgets first keeps stale art from showing during the frame before the
		/// coroutine applies the new sprites; the null checks let this run before the references
		/// are set.
		/// </summary>
		public void SetSprite(Position pos)
		{
			if (_uiSprite != null) 
			{
				_uiSprite.enabled = false;
			}

			if (_uiLabel != null)
			{
				_uiLabel.enabled = false;
			}

			StartCoroutine(SetSpriteCoroutine(pos));
		}

		IEnumerator SetSpriteCoroutine(Position pos)
		{
			// Let it initialize itself
			yield return null;

			// Cache attributes are not initialized
			if (_uiSprite == null)
			{
				// Requires a child named icon carrying a UISprite.
				_uiSprite = gameObject.transform.FindChild("icon").gameObject.GetComponent<UISprite>();
			}

			if (_uiButton == null)
			{
				_uiButton = GetComponentInChildren<UIButton>();
			}

			if (_uiLabel == null)
			{
				_uiLabel = GetComponentInChildren<UILabel>();
			}

			_uiSprite.enabled = true;
			_uiLabel.enabled= true;

			// Each case sets the shown sprite and also the button's normal and pressed sprites, so
			// press-state changes keep matching art.
			switch (pos) {
			case Position.Left:
				_uiSprite.spriteName = this._uiSpriteLeft;
				_uiButton.normalSprite = _uiSpriteLeft;
				_uiButton.pressedSprite = _uiSpriteLeftPressed;
				break;
			case Position.Center:
				_uiSprite.spriteName = this._uiSpriteCenter;
				_uiButton.normalSprite = _uiSpriteCenter;
				_uiButton.pressedSprite = _uiSpriteCenterPressed;
				break;
			case Position.Right:
				_uiSprite.spriteName = this._uiSpriteLeft;
				_uiButton.normalSprite = _uiSpriteLeft;
				_uiButton.pressedSprite = _uiSpriteLeftPressed;
				// Since there is only a left sprite, we rotate it 180 degrees
				gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));

				// Rotate label back (in this case, the sprite behind it)
				// Cache attribute if not initialized
				if (_uiLabel == null)
				{
					_uiLabel = GetComponentInChildren<UILabel>();
				}
				
				// Turning the label 180 degrees locally cancels the parent's flip, so text reads
				// normally over the mirrored sprite.
				_uiLabel.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
				break;
			case Position.CenterAlone:
				_uiSprite.spriteName = this._uiSpriteCenterAlone;
				_uiButton.normalSprite = _uiSpriteCenterAlone;
				_uiButton.pressedSprite = _uiSpriteCenterAlonePressed;
				break;
			}
		}

		/// <summary>
		/// Requires the sprite and label references to be set, either in the inspector or after
		/// SetSprite's coroutine has run.
		/// </summary>
		public void SetUsable(bool usable)
		{
			if (usable)
			{
				_uiSprite.color = Color.white;
				_uiLabel.color = Color.white;
			}
			else
			{
				_uiSprite.color = _inactiveSpriteColor;
				_uiLabel.color = _inactiveTextColor;
			}
		}
	}
}
