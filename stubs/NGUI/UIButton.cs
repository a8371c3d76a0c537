// Stand-in for NGUI 3.x's UIButton (the UI library): a click runs onClick while the button is enabled;
// pressing shows the pressed sprite on the button's UISprite.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    /// <summary>Called when the button is clicked.</summary>
    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] string mNormalSprite;
    [SerializeField] string mPressedSprite;
    bool mPressed = false;

    /// <summary>A button with a collider is enabled with its collider; one without, with itself.</summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = collider;
            return col == null || col.enabled;
        }
        set
        {
            Collider col = collider;
            if (col != null) col.enabled = value;
            else enabled = value;
        }
    }

    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            if (!mPressed) SetSprite(value);
        }
    }

    public string pressedSprite
    {
        get { return mPressedSprite; }
        set
        {
            mPressedSprite = value;
            if (mPressed) SetSprite(value);
        }
    }

    void SetSprite(string sprite)
    {
        UISprite target = GetComponent<UISprite>();
        if (target != null && !string.IsNullOrEmpty(sprite)) target.spriteName = sprite;
    }

    /// <summary>UI event: pressed or released.</summary>
    protected void OnPress(bool isPressed)
    {
        if (!isEnabled) return;
        mPressed = isPressed;
        SetSprite(isPressed ? mPressedSprite : mNormalSprite);
    }

    /// <summary>UI event: clicked.</summary>
    protected void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}
