/*
 * Turns clicks or presses on a UI widget into focus changes and synthetic inputs fed to
 * InputManagerAbstractionLayer, each with a power value. Activation happens on OnClick, or on
 * OnPress when IsOnPressInput is set; then Update reactivates every frame while any key is held
 * and the mouse or a touch stays inside the collider's screen bounds. An optional sprite swaps to
 * its clicked image and back after about 0.1 seconds, hover moves focus while the cursor shows,
 * and drags can be forwarded.
 */
using Game;
using UnityEngine;

public class SetInFocusAndActivate : MonoBehaviour
{
    private const float kClickTime = 0.1f;

    public GameObject TargetToSetInFocus;

    public bool SkipFocus;

    public bool SkipHover;

    /// <summary>
    /// PowerForEnumInputs[i] supplies the power for entry i; entries past its end use 1.0.
    /// </summary>
    public UIFocusController.GenericInputs[] InputsToFake = new UIFocusController.GenericInputs[1];
    public InputUtils.eInput[] InputsNameToFake;

    public float[] PowerForEnumInputs = new float[] { 1.0f };

    public float[] PowerForNamedInputs;

    public bool IsOnPressInput;

    // Do you want this to send the drag message onwards? For draggable lists etc
    public GameObject DragInputFoward;

    // You can enable this if you want the sprite to change onpress and onrelease
    public UISprite SpriteToUpdate;
    public string SpriteNormal;
    public string SpriteClicked;
    /// <summary>
    /// The Time.time of the last clicked-sprite swap, or -1 when none is pending.
    /// </summary>
    private float _clickedTimer = -1;

    private bool pressed;

    public void OnDrag(Vector2 delta)
    {
        if (DragInputFoward != null)
        {
            DragInputFoward.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
        }
    }

    // Clicking and Enter have always the same behavior for us
    public void OnClick()
    {
        if (!IsOnPressInput)
            ActivateInput();
    }

    private void ActivateInput()
    {
        UIButton uiButton = GetComponent<UIButton>();
        // A disabled UIButton stops the whole activation, including the sprite swap and focus
        // change.
        if (uiButton != null && !uiButton.isEnabled)
            return;

        if (SpriteToUpdate != null && !string.IsNullOrEmpty(SpriteNormal) && !string.IsNullOrEmpty(SpriteClicked))
        {
            _clickedTimer = Time.time;
            SpriteToUpdate.spriteName = SpriteClicked;
        }

        if (TargetToSetInFocus == null)
            TargetToSetInFocus = gameObject;

        if (SkipFocus == false)
            UIScreenViewMgr.Instance.FocusController.SetFocus(TargetToSetInFocus, GameFramework.Device.UnityInputDevice1, true);
        
        for (int i = 0; InputsToFake != null && i < InputsToFake.Length; ++i)
        {
            InputManagerAbstractionLayer.Instance.AddInput(Game.InputUtils.GetInputName(UIFocusController.InputNames[(uint)InputsToFake[i]]),
                PowerForEnumInputs.Length > i ? PowerForEnumInputs[i] : 1.0f);
        }
        for (int i = 0; InputsNameToFake != null && i < InputsNameToFake.Length; ++i)
        {
            InputManagerAbstractionLayer.Instance.AddInput(Game.InputUtils.GetInputName(InputsNameToFake[i]),
                PowerForNamedInputs.Length > i ? PowerForNamedInputs[i] : 1.0f);
        }
    }


    private void OnPress(bool isPressed)
    {
        if (IsOnPressInput && isPressed)
        {
            pressed = true;
            ActivateInput();
        }
    }


    public void Update()
    {
        // Once the key is released or the pointer leaves the bounds, pressed is cleared and only a
        // new OnPress restarts repetition.
        if (pressed && InputManagerAbstractionLayer.Instance.anyKey && ToucheIsInBounds())
        {
            ActivateInput();
        }
        else
        {
            pressed = false;
        }

        if (_clickedTimer > 0 && (Time.time - _clickedTimer) > kClickTime)
        {
            _clickedTimer = -1;
            SpriteToUpdate.spriteName = SpriteNormal;
        }
    }


    private bool ToucheIsInBounds()
    {
        // Projects the collider's world min and max corners to screen space through the UI camera
        // and tests strict inclusion. Example: corners at (100, 50) and (300, 120) accept (150,
        // 80) but reject (100, 80), which lies on the edge.
        Bounds bounds = collider.bounds;
        Vector3 boundsMinInScreenCoordinates = ManagerSingleton<SellariaUIManager>.Instance.NGUICamera.camera.WorldToScreenPoint(bounds.min);
        Vector3 boundsMaxInScreenCoordinates = ManagerSingleton<SellariaUIManager>.Instance.NGUICamera.camera.WorldToScreenPoint(bounds.max);

        if (Input.mousePosition.x > boundsMinInScreenCoordinates.x && Input.mousePosition.x < boundsMaxInScreenCoordinates.x
            && Input.mousePosition.y > boundsMinInScreenCoordinates.y && Input.mousePosition.y < boundsMaxInScreenCoordinates.y)
            return true;

        Touch[] touchOnSystem = Input.touches;
        foreach (Touch touch in touchOnSystem)
        {
            if (touch.position.x > boundsMinInScreenCoordinates.x && touch.position.x < boundsMaxInScreenCoordinates.x
            && touch.position.y > boundsMinInScreenCoordinates.y && touch.position.y < boundsMaxInScreenCoordinates.y)
                return true;

        }
        return false;
    }

    private void OnHover(bool isOver)
    {
        // Hover only moves focus; it never fakes inputs or swaps the sprite, and it checks
        // UIFocusImageButton rather than UIButton for the enabled state.
        if (SkipHover)
            return;

        // If the button is not enabled no hover
        UIFocusImageButton uiButton = GetComponent<UIFocusImageButton>();
        if (uiButton != null && !uiButton.isEnabled)
            return;

        // Mouse is hidden? No hover
        if (isOver && UnityEngine.Screen.showCursor)
        {
            if (TargetToSetInFocus == null)
                TargetToSetInFocus = gameObject;

            if (SkipFocus == false)
                UIScreenViewMgr.Instance.FocusController.SetFocus(TargetToSetInFocus, GameFramework.Device.UnityInputDevice1, true);
        }
    }
}
