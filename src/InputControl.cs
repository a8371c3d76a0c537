using UnityEngine;

/// <summary>
/// Base of every control that can receive touches from the InputController: a control hit by
/// a new touch is assigned it, and one that does not take touches (mb_TakeTouch false) lets
/// the InputController have it as well.
/// </summary>
public abstract class InputControl : MonoBehaviour
{
    public enum eControlMode
    {
        ke_None
    }

    // Whether a touch landing on this control is kept by it alone.
    public bool mb_TakeTouch = true;

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    /// <summary>
    /// Feeds a direction into the control (from an AI or another control).
    /// </summary>
    public virtual void SetAxis(eAxis ae_Axis, Vector2 v2_Value)
    {
    }
}
