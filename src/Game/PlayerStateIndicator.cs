/*
 * Switches a player slot's indicator between a not-joined prompt and a joined badge, and switches
 * the joined badge between a select-team look and a ready look. SetPlayerJoined chooses which
 * object shows and fits that object's box collider to its backing. SetPlayerReady restyles the
 * joined label, input icon and backing, and waits until the end of the frame when the object is
 * active. SetPlatformAtlas swaps the input icon atlas for both states.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game {
	public class PlayerStateIndicator : MonoBehaviour {

		#region Variables - Private & Protected
		
		private static readonly string kReadyBackingSpriteName = "MainButtonReady";
		private static readonly string kNotReadyBackingSpriteName = "MainButtonSelected";
		private static readonly Color kReadyTextColor = Color.black;
		private static readonly Color kNotReadyTextColor = Color.white;
		/// <summary>
		/// Left anchor offsets for the joined backing. -86 is used while the input icon shows and
		/// leaves 40 more pixels on the left than -46, which is used when the icon is hidden.
		/// </summary>
		private static readonly int kIconLeftAnchor = -86;
		private static readonly int kNoIconLeftAnchor = -46;

		[SerializeField]
		private GameObject _playerJoinedObj = null;
		[SerializeField]
		private GameObject _playerNotJoinedObj = null;
		[SerializeField]
		private UILabel _playerJoinedLabel = null;
		[SerializeField]
		private UISprite _playerJoinedBacking = null;
		[SerializeField]
		private UISprite _playerJoinedInputSprite = null;
		[SerializeField]
		private UILabel _playerNotJoinedLabel = null;
		[SerializeField]
		private UISprite _playerNotJoinedBacking = null;
		[SerializeField]
		private UISprite _playerNotJoinedInputSprite = null;

		#endregion Variables - Private & Protected
		#region Unity Methods

		private void Awake() {
			_playerNotJoinedLabel.text = string.Format("{0}", UILocalization.P2Join).ToUpperAndBold();
		}

		#endregion Unity Methods
		#region Public Accessors

		public void SetPlatformAtlas(UIAtlas atlas) {
			_playerJoinedInputSprite.atlas = atlas;
			_playerNotJoinedInputSprite.atlas = atlas;
			// MakePixelPerfect resizes each sprite to its native size in the new atlas.
			_playerJoinedInputSprite.MakePixelPerfect();
			_playerNotJoinedInputSprite.MakePixelPerfect();
		}

		public void SetPlayerReady(bool isReady) {
			// A coroutine cannot be started on an inactive object, so the inactive case applies
			// the same styling at once instead of waiting for the end of the frame.
			if (gameObject.activeInHierarchy) {
				StartCoroutine(WaitUntilEndofFrameThenRender(isReady));
			}
			else {
				if (isReady) {
					_playerJoinedLabel.text = UILocalization.kReadyLabel.ToUpperAndBold();
					_playerJoinedInputSprite.gameObject.SetActive(false);
					_playerJoinedBacking.spriteName = kReadyBackingSpriteName;
					_playerJoinedLabel.color = kReadyTextColor;
					// if we don't set the x position to zero, it will remain at many pixels to the right from the previous int
					_playerJoinedLabel.gameObject.transform.localPosition = new Vector3(0, _playerJoinedLabel.gameObject.transform.localPosition.y, _playerJoinedLabel.gameObject.transform.localPosition.z);
					_playerJoinedBacking.leftAnchor.absolute = kNoIconLeftAnchor;
				}
				else {
					_playerJoinedLabel.text = UILocalization.kSelectTeamLabel.ToUpperAndBold();
					_playerJoinedInputSprite.gameObject.SetActive(true);
					_playerJoinedBacking.spriteName = kNotReadyBackingSpriteName;
					_playerJoinedLabel.color = kNotReadyTextColor;
					// Not ready moves the label 20 units right while the input icon is shown.
					_playerJoinedLabel.gameObject.transform.localPosition = new Vector3(20, _playerJoinedLabel.gameObject.transform.localPosition.y, _playerJoinedLabel.gameObject.transform.localPosition.z);
					_playerJoinedBacking.leftAnchor.absolute = kIconLeftAnchor;
				}
			}
		}

		IEnumerator WaitUntilEndofFrameThenRender(bool isReady) {
			yield return new WaitForEndOfFrame();
			// These are the same two branches as the inactive path of SetPlayerReady, so any
			// change to either look must be made in both places.
			if (isReady) {
				_playerJoinedLabel.text = UILocalization.kReadyLabel.ToUpperAndBold();
				_playerJoinedInputSprite.gameObject.SetActive(false);
				_playerJoinedBacking.spriteName = kReadyBackingSpriteName;
				_playerJoinedLabel.color = kReadyTextColor;
				// if we don't set the x position to zero, it will remain at many pixels to the right from the previous int
				_playerJoinedLabel.gameObject.transform.localPosition = new Vector3(0, _playerJoinedLabel.gameObject.transform.localPosition.y, _playerJoinedLabel.gameObject.transform.localPosition.z);
				_playerJoinedBacking.leftAnchor.absolute = kNoIconLeftAnchor;
			}
			else {
				_playerJoinedLabel.text = UILocalization.kSelectTeamLabel.ToUpperAndBold();
				_playerJoinedInputSprite.gameObject.SetActive(true);
				_playerJoinedBacking.spriteName = kNotReadyBackingSpriteName;
				_playerJoinedLabel.color = kNotReadyTextColor;
				_playerJoinedLabel.gameObject.transform.localPosition = new Vector3(20, _playerJoinedLabel.gameObject.transform.localPosition.y, _playerJoinedLabel.gameObject.transform.localPosition.z);
				_playerJoinedBacking.leftAnchor.absolute = kIconLeftAnchor;
			}
		}

		public void SetPlayerJoined(bool isJoined) {
			_playerNotJoinedObj.SetActive(!isJoined);
			_playerJoinedObj.SetActive(isJoined);
			float UIWidth =0f;
			float UIHeight =0f;
			BoxCollider collider = null;

			// The collider of the object now shown is sized to that object's backing, so a 200 by
			// 60 backing gives a collider of (200, 60, 1) centred on the object. Each object must
			// carry a BoxCollider, because the cast yields null otherwise.
			if (isJoined) {
				UIWidth = _playerJoinedBacking.width;
				UIHeight = _playerJoinedBacking.height;
				collider = _playerJoinedObj.collider as BoxCollider;
			}
			else 
			{
				UIWidth = _playerNotJoinedBacking.width;
				UIHeight = _playerNotJoinedBacking.height;
				collider = _playerNotJoinedObj.collider as BoxCollider;
			}
			collider.size = new Vector3(UIWidth, UIHeight, 1);
			collider.center = new Vector3(0, 0, 0);
		}
		#endregion Public Accessors
	}
}
