/*
 * Shows a popup with a title, a description and a row or column of buttons, and routes the
 * player's choice or cancel back through OnItemSelected. ResolveAssets fetches the
 * GenericPopupVariables component and picks Popup or Trc mode, and SetPopupWindow depends on it to
 * fill the labels, build a UIScrollList of buttons and hand a navigation grid to the focus
 * controller. Show plays the intro animation or skips it, and Hide plays the outro. The real
 * base.Hide and OnLeft run only once the outro reports back through OnAnimationFinished. Reset and
 * Destroy undo what SetPopupWindow and ResolveAssets set up.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using UnityEngine;


namespace Game
{
    public class GenericPopupView : UIScreenView
    {
        #region Constants

        /// <summary>
        /// Vertical position the horizontal button container snaps to when the popup has no
        /// description text.
        /// </summary>
        private const float kHorizontalPopupMenuInitialPositionY = -266f;
        private const float kHorizontalPopupMenuOffsetPositionY = -266f;
        private const float kVerticalPopupMenuOffsetPositionY = 0f;
        private const int kPromptsDepth = 202;

        /// <summary>
        /// Base draw depth for buttons in Trc mode; button i gets kTrcButtonsDepth + i, so the
        /// third button (i = 2) gets 332.
        /// </summary>
        private const int kTrcButtonsDepth = 330;
        #endregion


        #region Fields and Properties

        private GenericPopupVariables _menuVariables;
        private PopupData _popupData;

        /// <summary>
        /// Passed to UIScrollList with the matching renderer; the horizontal value shifts along x,
        /// the vertical one downward along y.
        /// </summary>
        private readonly Vector3 kHorizontalPopupButtonDelta = new Vector3(30f, 0f, 0f);
        private readonly Vector3 kVerticalPopupButtonDelta = new Vector3(0f, -100f, 0f);

        /// <summary>
        /// Applied to a vertical-layout button's text when it gains focus; the unfocused color
        /// below is near-white at half alpha.
        /// </summary>
        private readonly Color kVerticalPopupRenderFocusTextColor = new Color(0.09375f, 0.578125f, 1f, 1f);
        private readonly Color kVerticalPopupRenderUnFocusTextColor = new Color(0.9921875f, 0.9921875f, 0.9921875f, 0.5f);

        /// <summary>
        /// Set in ResolveAssets from which front panel child the prefab has; only Trc mode assigns
        /// explicit depths to the buttons.
        /// </summary>
        private enum eMode
        {
            Popup,
            Trc
        }

        /// <summary>
        /// Copied from the PopupData in SetPopupWindow and zeroed by ResetPopupWindow;
        /// SetPopupFocus reads it to decide whether there is anything to focus.
        /// </summary>
        private eMode _currentMode;
        private int _buttonsCount;
        private bool _isCancelable;
        private UIScrollList<PopupButtonData> _popupScrollList;
        /// <summary>
        /// Rows of button objects for the focus controller: one row holding every button when
        /// horizontal, one single-button row each when vertical; nulled on Hide.
        /// </summary>
        private List<List<GameObject>> _nav;

        #endregion


        #region Initialization

        public GenericPopupView(UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        {
        }

        #endregion


        #region Cleanup

        /// <summary>
        /// Runs the base reset first, then tears down the scroll list and clears the labels.
        /// </summary>
        protected override void Reset()
        {
            base.Reset();
            ResetPopupWindow();
        }

        #endregion


        #region Show & Hide

        /// <summary>
        /// OnEntered runs right away even while the intro is still playing, because intro
        /// completion has no action of its own.
        /// </summary>
        public override void Show()
        {
            base.Show();
            AddInputBackListener(OnBackInput);

            if (_menuVariables.AnimationController != null
                && _menuVariables.AnimationController.Length > 0
                && _menuVariables.AnimationController[0] != null)
            {
                PlayAnimation(_menuVariables.AnimationController[0], (int)GenericPopupVariables.eAnimationList.Intro);
            }
            else
            {
                OnAnimationFinished(GenericPopupVariables.eAnimationList.Intro);
            }

            OnEntered();
        }

        /// <summary>
        /// Focus and the back listener are dropped before the outro starts, so input cannot reach
        /// the popup while it animates out; with no animator the outro handler runs at once.
        /// </summary>
        public override void Hide()
        {
            _nav = null;
            UIScreenViewMgr.Instance.FocusController.SetFocus(null, PrimaryDevice, true);
            UIScreenViewMgr.Instance.FocusController.ResetFocusGroup(PrimaryDevice);
            RemoveInputBackListener();

            if (_menuVariables.AnimationController != null
                && _menuVariables.AnimationController.Length > 0
                && _menuVariables.AnimationController[0] != null)
            {
                PlayAnimation(_menuVariables.AnimationController[0], (int)GenericPopupVariables.eAnimationList.Outro);
            }
            else
            {
                OnAnimationFinished(GenericPopupVariables.eAnimationList.Outro);
            }

            ManagerSingleton<PromptsManager>.Instance.ClearPopupPrompts();
        }

        /// <summary>
        /// Acts only on press, not release, and only for cancelable popups; it fakes a Cancel
        /// button so back input takes the same path as a clicked button.
        /// </summary>
        private void OnBackInput(bool isDown, Device device)
        {
            if (!_isCancelable || !isDown)
            {
                return;
            }

            PopupButtonData data = new PopupButtonData {Type = PopupButtonData.eButtonType.Cancel};
            OnItemSelected(data, device);
        }

        /// <summary>
        /// Empty override, so speech back events have no effect in this view.
        /// </summary>
        protected override void OnSpeechBackEvent()
        {
        }

        /// <summary>
        /// Outro completion is where the screen actually hides; Hide only starts it. Subscribed in
        /// ResolveAssets and unsubscribed in Destroy.
        /// </summary>
        private void OnAnimationFinished(GenericPopupVariables.eAnimationList clip)
        {
            switch (clip)
            {
                case GenericPopupVariables.eAnimationList.Intro:
                    break;

                case GenericPopupVariables.eAnimationList.Outro:
                    base.Hide();
                    OnLeft();
                    break;
            }
        }

        #endregion


        #region Resources, Rendering, Data Related

        /// <summary>
        /// If the GenericPopupFrontPanel child is missing, the view switches to Trc mode whether or
        /// not a TrcFrontPanel child exists.
        /// </summary>
        protected override void ResolveAssets()
        {
            _menuVariables = uiObject.GetComponent<GenericPopupVariables>();
            _menuVariables.OnAnimationFinished += OnAnimationFinished;

            var panel = uiObject.transform.FindChild("GenericPopupFrontPanel");
            _currentMode = eMode.Popup;
            if (panel == null)
            {
                panel = uiObject.transform.FindChild("TrcFrontPanel");
                _currentMode = eMode.Trc;
            }
        }

        /// <summary>
        /// No buttons gives an empty prompt list; otherwise a cancelable popup shows a single B
        /// back prompt and a non-cancelable one shows none.
        /// </summary>
        private void SetPrompts()
        {
            if (_popupData.Data.Count == 0)
            {
                ManagerSingleton<PromptsManager>.Instance.SetPopupPrompts(new List<ButtonPrompt>());
                return;
            }

            List<ButtonPrompt> buttonList;
            if (_isCancelable)
            {
                List<ButtonPrompt> list = new List<ButtonPrompt>();
                list.Add(new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack));
                buttonList = list;
            }
            else
            {
                buttonList = new List<ButtonPrompt>();
            }

            ManagerSingleton<PromptsManager>.Instance.SetPopupPrompts(buttonList);
        }
        #endregion


        #region Other Methods

        /// <summary>
        /// Unsubscribes before Reset and nulls _menuVariables only afterwards, because
        /// ResetPopupWindow still writes to its labels.
        /// </summary>
        public override void Destroy()
        {
            _menuVariables.OnAnimationFinished -= OnAnimationFinished;
            Reset();

            _menuVariables = null;
            base.Destroy();
        }

        /// <summary>
        /// Reads _menuVariables, so ResolveAssets must have run; call SetPopupFocus afterwards to
        /// choose the starting button.
        /// </summary>
        public virtual void SetPopupWindow(PopupData data)
        {
            _isCancelable = data.IsCancelable;
            _popupData = data;

            // A popup that cannot be cancelled also stops listening for the speech back event.
            if (!_isCancelable)
            {
                UnegisterOnSpeechBackEvent();
            }

            // Prompts depend on _isCancelable, so this must come after it is set above.
            SetPrompts();

            _menuVariables.PopupTitle.text = data.PopupTitle;
            _menuVariables.PopupDescription.text = data.PopupDescription;

            _buttonsCount = data.Data.Count;
            bool isHorizontalSort = _popupData.SortingType == ePopupButtonSorting.Horizontal;
            // MenuWindow is shown only for horizontal sorting and hidden for vertical.
            _menuVariables.MenuWindow.SetActive(isHorizontalSort);

            GameObject container = isHorizontalSort
                ? _menuVariables.HorizontalMenuContainer
                : _menuVariables.VerticalMenuContainer;
            _popupScrollList = new UIScrollList<PopupButtonData>(container,
                isHorizontalSort ? _menuVariables.HorizontalPopupRenderer : _menuVariables.VerticalPopupRenderer,
                3,
                isHorizontalSort ? kHorizontalPopupButtonDelta : kVerticalPopupButtonDelta,
                isHorizontalSort);

            // Move the container back to the calculate starting position.
            container.transform.localPosition = new Vector3(container.transform.localPosition.x,
                isHorizontalSort
                    ? (data.PopupDescription == string.Empty
                        ? kHorizontalPopupMenuInitialPositionY
                        : container.transform.localPosition.y)
                    : container.transform.localPosition.y,
                container.transform.localPosition.z);

            // SetData is skipped with no buttons, leaving the list empty.
            if (_buttonsCount > 0)
            {
                _popupScrollList.SetData(data.Data);
            }

            // Detached again in ResetPopupWindow before the list is reset.
            _popupScrollList.OnScrollListEvent += OnScrollListEvent;

            _nav = new List<List<GameObject>>();
            List<GameObject> navRow = new List<GameObject>();
            // Reads Renderers[i] for every button, so the scroll list must have at least
            // _buttonsCount renderers.
            for (int i = 0; i < _buttonsCount; ++i)
            {
                GameObject curr = _popupScrollList.Renderers[i].gameObject;
                if (_popupData.SortingType == ePopupButtonSorting.Horizontal)
                {
                    // 1 row - many commands
                    navRow.Add(curr);
                }
                else
                {
                    // 1 row - 1 command
                    _nav.Add(new List<GameObject> {curr});
                }

                // Popup mode keeps the renderers' own depth; only Trc mode goes on to set it.
                if (_currentMode != eMode.Trc)
                {
                    continue;
                }

                // Reuses an existing UIObjectDepth or adds one, so calling this again does not
                // stack components.
                var depthComponent = curr.GetComponent<UIObjectDepth>();
                if (depthComponent == null)
                {
                    depthComponent = _popupScrollList.Renderers[i].gameObject.AddComponent<UIObjectDepth>();
                }

                depthComponent.Depth = kTrcButtonsDepth + i;
            }

            // The single horizontal row is added once, after the loop has filled it.
            if (isHorizontalSort)
            {
                // 1 row - many commands
                _nav.Add(navRow);
            }

            // Horizontal layouts and single-button vertical layouts loop horizontally; a vertical
            // layout with two or more buttons loops vertically. Example: one vertical button uses
            // Horizontal.
            if (_buttonsCount > 0)
            {
                if (_popupData.SortingType == ePopupButtonSorting.Horizontal || _buttonsCount < 2)
                {
                    UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_nav, PrimaryDevice,
                        UINavigation.eLoopType.Horizontal);
                }
                else
                {
                    UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_nav, PrimaryDevice,
                        UINavigation.eLoopType.Vertical);
                }
            }
            else
            {
                // With no buttons, focus goes to the popup's own object with no looping, so the
                // focus group is never empty.
                UIScreenViewMgr.Instance.FocusController.SetFocusGroup(new List<List<GameObject>>
                    {
                        new List<GameObject>
                        {
                            _menuVariables.gameObject
                        }
                    },
                    PrimaryDevice, UINavigation.eLoopType.None);
            }
        }

        /// <summary>
        /// Focuses the button btnId and activates the focus group; does nothing when there are no
        /// buttons.
        /// </summary>
        public virtual void SetPopupFocus(int btnId)
        {
            if (_buttonsCount == 0)
            {
                return;
            }

            UIScreenViewMgr.Instance.FocusController.SetFocus(_popupScrollList.Renderers[btnId].gameObject, PrimaryDevice);
            UIScreenViewMgr.Instance.FocusController.Activate();
        }

        /// <summary>
        /// The event handler is detached before the list is reset so list events cannot reach this
        /// view mid-teardown; the labels are then cleared.
        /// </summary>
        protected void ResetPopupWindow()
        {
            if (_popupScrollList != null)
            {
                _popupScrollList.OnScrollListEvent -= OnScrollListEvent;
                _popupScrollList.Reset();
                _popupScrollList = null;
            }

            _menuVariables.PopupTitle.text = string.Empty;
            _menuVariables.PopupDescription.text = string.Empty;
            _buttonsCount = 0;
        }
        #endregion


        #region Callbacks

        /// <summary>
        /// The obj argument is the item's index into Data and Renderers for all three handled
        /// events.
        /// </summary>
        protected void OnScrollListEvent(eScrollListEvents scrollListEvent, UIScrollList<PopupButtonData> scrollList,
            Device device, object obj)
        {
            switch (scrollListEvent)
            {
                case eScrollListEvents.ItemSelected:
                {
                    PopupButtonData data = _popupScrollList.Data[(int)obj];
                    OnItemSelected(data, device);
                    break;
                }
                case eScrollListEvents.ItemFocused:
                {
                    // Focus recoloring applies only to vertical layouts; horizontal buttons keep
                    // their text color.
                    if (_popupData.SortingType != ePopupButtonSorting.Vertical)
                    {
                        break;
                    }

                    // The "as" cast skips renderers that are not UIPopupRenderer instead of
                    // throwing.
                    UIPopupRenderer renderer = _popupScrollList.Renderers[(int)obj] as UIPopupRenderer;
                    if (renderer != null)
                    {
                        renderer.SetTextColor(kVerticalPopupRenderFocusTextColor);
                    }

                    break;
                }
                case eScrollListEvents.ItemUnfocused:
                {
                    if (_popupData.SortingType != ePopupButtonSorting.Vertical)
                    {
                        break;
                    }

                    UIPopupRenderer renderer = _popupScrollList.Renderers[(int)obj] as UIPopupRenderer;
                    if (renderer != null)
                    {
                        renderer.SetTextColor(kVerticalPopupRenderUnFocusTextColor);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Focusing the yes button reports a PositiveAnswer through OnItemSelected, passing false
        /// and true as its extra arguments.
        /// </summary>
        protected void OnYesButtonFocused(GameObject go, Device device)
        {
            PopupButtonData data = new PopupButtonData();
            data.Type = PopupButtonData.eButtonType.PositiveAnswer;
            OnItemSelected(data, device, false, true);
        }

        /// <summary>
        /// Mirror of OnYesButtonFocused that reports a NegativeAnswer instead.
        /// </summary>
        protected void OnNoButtonFocused(GameObject go, Device device)
        {
            PopupButtonData data = new PopupButtonData();
            data.Type = PopupButtonData.eButtonType.NegativeAnswer;
            OnItemSelected(data, device, false, true);
        }
        #endregion
    }
}
