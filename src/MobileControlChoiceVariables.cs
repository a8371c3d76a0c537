/*
 * Keeps the front panel's animators for a view to read and forwards each animation-end callback to
 * OnAnimationFinished as an eAnimationList value. The empty starting handler means raising the
 * event never fails for lack of subscribers.
 */
using UnityEngine;
using System;

public class MobileControlChoiceVariables : MonoBehaviour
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
