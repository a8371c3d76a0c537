/*
 * Swaps a target sprite between the normal, hover, pressed and disabled names as the object is
 * highlighted, pressed or enabled, and resizes it pixel-perfect each time. The button counts as
 * enabled when its collider's enabled flag is on.
 */
using UnityEngine;

/// <summary>
/// An image button that swaps its sprite on focus, press and disable.
/// </summary>
public class UIFocusImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	/// <summary>
	/// Without a collider the button reads as disabled and the setter does nothing; the image
	/// refreshes only when the flag changes.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			return col && col.enabled;
		}
		set
		{
			Collider col = collider;
			if (!col) return;

			if (col.enabled != value)
			{
				col.enabled = value;
				UpdateImage();
			}
		}
	}

	void OnEnable ()
	{
		if (target == null)
		{ 
			target = GetComponentInChildren<UISprite> (); 
		}

		UpdateImage ();
	}

	void UpdateImage()
	{
		if (target != null)
		{
			if (isEnabled)
			{
				target.spriteName = (UICamera.IsHighlighted (gameObject)) ? hoverSprite : normalSprite;
			}
			else
			{
				target.spriteName = disabledSprite;
			}
			target.MakePixelPerfect();
		}
	}
	void OnFocus (bool isOver)
	{
		if (isEnabled && target != null)
		{
			target.spriteName = (isOver) ? hoverSprite : normalSprite;
			target.MakePixelPerfect();
		}
	}
	/// <summary>
	/// On release the image is recomputed, so it returns to hover, normal or disabled.
	/// </summary>
	void OnPress (bool pressed)
	{
		if (pressed)
		{
			target.spriteName = pressedSprite;
			target.MakePixelPerfect();
		}
		else
		{
			UpdateImage();
		}			
	}
}
