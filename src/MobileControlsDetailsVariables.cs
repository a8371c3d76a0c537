/*
 * Gives the details view the inspector-set objects it toggles and labels, all through read-only
 * accessors. It also turns animation-end calls that carry an integer id into OnAnimationFinished
 * events typed as eAnimationList. The view reads these only after ResolveAssets has found this
 * component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MobileControlsDetailsVariables : MonoBehaviour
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
    /// <summary>
    /// One dot per page. The details view indexes the dots with the same counter as the page lists,
    /// so there must be at least as many dots as pages.
    /// </summary>
    [SerializeField]
    private UISprite[] _pageDots;
    /// <summary>
    /// ShowPage gives the current dot the active sprite name and every other dot the inactive one.
    /// </summary>
    [SerializeField]
    private string _dotActiveSpriteName;
    [SerializeField]
    private string _dotInactiveSpriteName;

    /// <summary>
    /// Classic and touch pages are walked with one shared index, so both lists must have the same
    /// length.
    /// </summary>
    [SerializeField]
    List<GameObject> _classicInputsPages;
    [SerializeField]
    List<GameObject> _touchInputsPages;

    [SerializeField]
    UILabel _controlTypeLabel;
    [SerializeField]
    UILabel _controlPageLabel;

    /// <summary>
    /// Only this label's text changes between the tutorial-done and back prompts. The back and done
    /// buttons below are shown one at a time.
    /// </summary>
    [SerializeField]
    UILabel _backButtonLabel;
    [SerializeField]
    GameObject _backButton;
    [SerializeField]
    GameObject _doneButton;
    [SerializeField]
    Animator[] _animationController;
    /// <summary>
    /// The empty default handler keeps Invoke safe when nothing has subscribed.
    /// </summary>
    public event Action<eAnimationList> OnAnimationFinished = (a) => { };
    #region Accessors
    public UISprite[] PageDots
    {
        get { return _pageDots; }
    }
    public string DotActiveSpriteName
    {
        get { return _dotActiveSpriteName; }
    }
    public string DotInactiveSpriteName
    {
        get { return _dotInactiveSpriteName; }
    }
    public List<GameObject> ClassicInputsPages
    {
        get { return _classicInputsPages; }
    }
    public List<GameObject> TouchInputsPages
    {
        get { return _touchInputsPages; }
    }
    public UILabel ControlTypeLabel
    {
        get { return _controlTypeLabel; }
    }
    public UILabel ControlPageLabel
    {
        get
        {
            return _controlPageLabel;
        }
    }
    public UILabel BackButtonLabel
    {
        get { return _backButtonLabel; }
    }
    public GameObject BackButton
    {
        get { return _backButton; }
    }
    public GameObject DoneButton
    {
        get { return _doneButton; }
    }
    public Animator[] AnimationController
    {
        get { return this._animationController; }
    }
    #endregion
    #region Animation Callbacks
    /// <summary>
    /// Any integer is cast to eAnimationList without checking and raised at once.
    /// </summary>
    public void OnAnimationCallback(int animationId)
    {
        OnAnimationFinished.Invoke((eAnimationList)animationId);
    }
    #endregion
}
