/*
 * Holds the animators for one front panel. Animation-end calls arrive with an integer id and are
 * passed to OnAnimationFinished subscribers as eAnimationList values, and the empty default
 * handler lets Invoke run with no subscribers.
 */
using UnityEngine;
using System;

public class MobileChooseControlsVariables : MonoBehaviour
{
    public enum eAnimationControllerType
    {
        FrontPanel = 0
    }
    #region Animation Constants
    public enum eAnimationList
    {
        Intro = 0,
        Outro = 1,
        Initial = 2,
    };
    #endregion

    [SerializeField]
    Animator[] _animationController;
    public event Action<eAnimationList> OnAnimationFinished = (a) => { };

    public Animator[] AnimationController
    {
        get { return this._animationController; }
    }


    #region Animation Callbacks
    public void OnAnimationCallback(int animationId)
    {
        OnAnimationFinished.Invoke((eAnimationList)animationId);
    }
    #endregion

}
