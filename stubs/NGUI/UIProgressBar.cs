// Stand-in for NGUI 3.x's UIProgressBar (the UI library): a value from 0 to 1, optionally in steps;
// a change calls onChange. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public enum FillDirection
    {
        LeftToRight,
        RightToLeft,
        BottomToTop,
        TopToBottom,
    }

    public delegate void OnDragFinished();

    /// <summary>The bar whose onChange is running.</summary>
    public static UIProgressBar current;

    /// <summary>Called when the user stops dragging the bar.</summary>
    public OnDragFinished onDragFinished;

    /// <summary>Called when the value changes.</summary>
    public List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>0 or 1 for a smooth value; otherwise the value snaps to this many evenly spaced steps.</summary>
    public int numberOfSteps = 0;

    [SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;
    [SerializeField] protected float mValue = 1f;

    public FillDirection fillDirection
    {
        get { return mFill; }
        set { mFill = value; }
    }

    public float value
    {
        get
        {
            if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return mValue;
        }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mValue == val) return;
            float before = this.value;
            mValue = val;
            if (before != this.value && current == null && NGUITools.GetActive(this))
            {
                current = this;
                try
                {
                    EventDelegate.Execute(onChange);
                }
                finally
                {
                    current = null;
                }
            }
        }
    }
}
