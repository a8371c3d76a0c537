/*
 * Drives the on-screen bar of controller button prompts. Set and SetPopupPrompts activate the bar
 * and create one ButtonPrompt per list entry under the prompts container through Add. Add resizes
 * the shared background and lays out every prompt again from left to right. Status tracks the bar:
 * Inactive while the bar object is disabled, and Shown or Hidden while it sits at one of two fixed
 * positions that Hide and Show tween between. _activeButtons keeps the main list passed to Set so
 * that ClearPopupPrompts can rebuild it after a popup, while _activePrompts holds the created
 * objects that the layout and SetPromptUsable work on. Set or SetPopupPrompts must run before
 * SetPromptUsable or RemoveAllPrompts, because those two create _activePrompts.
 */
using UnityEngine;
using Time = UnityEngine.Time;

namespace Game
{
    public class PromptsManager : ManagerSingleton<PromptsManager>
    {
        // Public Values
        public enum PromptsBarStatus { Inactive, Hidden, Shown };
        /// <summary>
        /// Hide, Show and SetPromptUsable decide from this whether to act, so every path that
        /// moves, enables or disables the bar also updates it.
        /// </summary>
        public PromptsBarStatus Status      = PromptsBarStatus.Inactive;
        /// <summary>
        /// Duration of the Hide and Show position tweens.
        /// </summary>
        public float PromptTweenAnimDelay   = 0.3f;

        /// <summary>
        /// The created prompt objects in display order; null until Set or SetPopupPrompts runs, and
        /// again after Clear, ClearPopupPrompts or Destroy.
        /// </summary>
        private System.Collections.Generic.List<UnityEngine.GameObject> _activePrompts = null;
        /// <summary>
        /// The list given to Set, held by reference rather than copied.
        /// </summary>
        private System.Collections.Generic.List<ButtonPrompt>            _activeButtons = null;


        private readonly static string[] _promptTextures = {
            "button_1", "button_2", "button_3", "button_4",
            "button_L1", "button_R1", "button_Start",
            "button_L2", "button_R2",
            "button_LR",
            "Thumbstick", "Stick_Left", "Stick_Right", "Stick_Up", "Stick_Down", "Stick_LR",
            "DPad", "DPad_Left", "DPad_Right", "DPad_Up", "DPad_Down", "DPad_LR",
        };
        private readonly static UIFocusController.GenericInputs[] _promptActions =
        {
            UIFocusController.GenericInputs.InputsCountStart,
            UIFocusController.GenericInputs.Back,
            UIFocusController.GenericInputs.Action1,
            UIFocusController.GenericInputs.Action2,
            UIFocusController.GenericInputs.LeftBumper,
            UIFocusController.GenericInputs.RightBumper,
            UIFocusController.GenericInputs.Start,
            UIFocusController.GenericInputs.LeftTrigger,
            UIFocusController.GenericInputs.RightTrigger,
        };

        /// <summary>
        /// The hidden position lies 114 units below the shown one on the y axis.
        /// </summary>
        static readonly Vector3 kPromptsBarHiddenPosition   = new Vector3(  0, -608, 0);
        static readonly Vector3 kPromptsBarShownPosition    = new Vector3(  0, -494, 0);

        public UIAtlas PromptAtlas { get { return (UIAtlas)_promptAtlas; } }
        public string[] PromptTextures { get { return _promptTextures; } }
        public UnityEngine.GameObject PrimaryBackground { get { return _primaryBackground; } }
        public float DeltaBetweenButtonPrompts { get { return _deltaBetweenButtonPrompts; } set { _deltaBetweenButtonPrompts = value; } }

        [SerializeField] private PlatformDependentAtlas     _promptAtlas;
        [SerializeField] private UnityEngine.GameObject     _buttonPromptsBar;
        [SerializeField] private ButtonPrompt               _buttonPromptPrefab;
        [SerializeField] private UnityEngine.GameObject     _primaryBackground;
        [SerializeField] private UIWidget                   _promptsContainer;
        [SerializeField] private float                      _deltaBetweenButtonPrompts;
        

        protected override void Awake()
        {
            base.Awake();
            gameObject.layer = UnityEngine.LayerMask.NameToLayer("UIForeground");
        }

        void Start()
        {
            // The bar starts disabled, matching Inactive, so Show does nothing until Set or
            // SetPopupPrompts runs.
            _buttonPromptsBar.SetActive(false);
            Status = PromptsBarStatus.Inactive;
        }

        public void Set( System.Collections.Generic.List<ButtonPrompt> buttonPrompts, 
                         bool makePixelPerfect = true, 
                         System.Collections.Generic.List<PromptType> disabledDefaults = null)
        {
            // Kept so that ClearPopupPrompts can restore this list; Clear later empties this same
            // list object.
            _activeButtons = buttonPrompts;
            // Starts a fresh list, but existing container children are not destroyed here. Callers
            // that replace prompts destroy them first, as ClearPopupPrompts does.
            _activePrompts = new System.Collections.Generic.List<UnityEngine.GameObject>();
            // The bar is activated and Status set to Shown before any prompt is added, because Add
            // calls SetPromptUsable, which only acts while Status is Shown.
            _buttonPromptsBar.SetActive(true);
            _buttonPromptsBar.transform.localPosition = kPromptsBarShownPosition;
            Status = PromptsBarStatus.Shown;

            int totalCount = buttonPrompts.Count;
            for(int i=0; i<totalCount; ++i) 
            {
                AddWithPos(buttonPrompts[i], makePixelPerfect, DeltaBetweenButtonPrompts, disabledDefaults, totalCount, i);
            }
        }

        /// <summary>
        /// Replaces the container's contents without touching _activeButtons, so the main list
        /// survives for ClearPopupPrompts.
        /// </summary>
        public void SetPopupPrompts(System.Collections.Generic.List<ButtonPrompt> buttonPrompts, bool makePixelPerfect = true, System.Collections.Generic.List<PromptType> disabledDefaults = null)
        {
            _activePrompts = new System.Collections.Generic.List<UnityEngine.GameObject>();
            _buttonPromptsBar.SetActive(true);
            _buttonPromptsBar.transform.localPosition = kPromptsBarShownPosition;
            Status = PromptsBarStatus.Shown;
            
            // Object.Destroy takes effect at the end of the frame, so childCount stays fixed
            // during the loop and the index walk reaches every child.
            for (int index = 0; index < _promptsContainer.transform.childCount; ++index)
            {
                Destroy(_promptsContainer.transform.GetChild(index).gameObject);
            }
                
            Resources.UnloadUnusedAssets();

            int totalCount = buttonPrompts.Count;
            for (int i = 0; i < totalCount; ++i)
            {
                AddWithPos(buttonPrompts[i], makePixelPerfect, DeltaBetweenButtonPrompts, disabledDefaults, totalCount, i);
            }
        }

        /// <summary>
        /// Full reset: forgets both lists, destroys the container's children and disables the bar.
        /// </summary>
        public void Clear()
        {
            if( _activePrompts != null ) {
                _activePrompts.Clear();
            }
            _activePrompts = null;

            if (_activeButtons != null) {
                // Because _activeButtons is the caller's own list, this empties that list as well.
                _activeButtons.Clear();
            }
            _activeButtons = null;

            for (int index = 0; index < _promptsContainer.transform.childCount; ++index)
			{
				Destroy(_promptsContainer.transform.GetChild(index).gameObject);
			}
            
            // The bar is returned to the shown position before it is disabled, so it reappears
            // there.
            _buttonPromptsBar.transform.localPosition = kPromptsBarShownPosition;
			_buttonPromptsBar.SetActive(false);
            Status = PromptsBarStatus.Inactive;
        }

        /// <summary>
        /// Ends a popup: destroys its prompts, then rebuilds the main prompts if Set was called
        /// earlier, and otherwise deactivates the bar.
        /// </summary>
        public void ClearPopupPrompts()
        {
            if (_activePrompts != null)
            {
                _activePrompts.Clear();
            }
            _activePrompts = null;

            for (int index = 0; index < _promptsContainer.transform.childCount; ++index)
            {
                Destroy(_promptsContainer.transform.GetChild(index).gameObject);
            }

            if (_activeButtons != null) {
                // Set runs with default arguments, so the original makePixelPerfect and
                // disabledDefaults are not reapplied. The destroyed children stay in the container
                // until the frame ends, but SetPromptUsable skips them because they are no longer
                // in _activePrompts.
                Set(_activeButtons);
            }
            else {
                _buttonPromptsBar.transform.localPosition = kPromptsBarShownPosition;
                _buttonPromptsBar.SetActive(false);
                Status = PromptsBarStatus.Inactive;
            }


        }

        public void Hide(EventDelegate.Callback onHideFinished = null)
        {
			// Only a Shown bar is tweened. In any other state the callback runs at once, so a
			// caller waiting on it is always called back.
			if(Status != PromptsBarStatus.Hidden && Status != PromptsBarStatus.Inactive) {
                TweenPosition onHideTween = TweenPosition.Begin(_buttonPromptsBar, PromptTweenAnimDelay, kPromptsBarHiddenPosition);
                if (onHideFinished != null) {
                    // Registered as one-shot, so the callback fires once when this tween finishes.
                    EventDelegate.Add(onHideTween.onFinished, onHideFinished, true);
                }
                Status = PromptsBarStatus.Hidden;
			}
            else if (onHideFinished != null) {
                onHideFinished();
            }
        }

        public void Show()
        {
			// An Inactive bar is disabled and stays that way; Show only moves a Hidden bar back
			// into place.
			if(Status != PromptsBarStatus.Shown && Status != PromptsBarStatus.Inactive) {
                TweenPosition.Begin(_buttonPromptsBar, PromptTweenAnimDelay, kPromptsBarShownPosition);
                // Status changes at once, before the tween has finished.
                Status = PromptsBarStatus.Shown;
            }
        }
        
        /// <summary>
        /// Relies on _activeButtons, so Set must have been called first, or the loop throws. A null
        /// exclusions list applies the change to every prompt type in the list.
        /// </summary>
        public void SetUsableAllPrompts(bool usable, System.Collections.Generic.List<PromptType> exclusions = null)
        {
            foreach (ButtonPrompt button in _activeButtons)
            {
                if (exclusions == null || !exclusions.Contains(button.Type))
                {
                    PromptsManager.Instance.SetPromptUsable( button.Type, usable );
                }
            }
        }

        public void SetPromptUsable(PromptType type, bool usable)
        {
            // Does nothing while the bar is Hidden or Inactive, so a change requested then is not
            // applied later.
            if( Status == PromptsBarStatus.Shown && _activePrompts != null ) {
                for(int i = 0; i < _promptsContainer.transform.childCount; ++i) { 
                    UnityEngine.GameObject go = _promptsContainer.transform.GetChild(i).gameObject;
                    // Skips container children that are not in the current list, such as ones
                    // still waiting for deferred destruction.
                    if (!_activePrompts.Contains(go)) {
                        continue;
                    }
                    ButtonPrompt buttonPrompt = go.GetComponent<ButtonPrompt>();
                    if( buttonPrompt != null && buttonPrompt.Type == type) {
                        _buttonPromptsBar.GetComponent<UIPanel>().Refresh();
                        // Only the first matching prompt changes, because of the break below, and
                        // its collider is toggled together with its visual state.
                        buttonPrompt.SetUsable(usable);
                        buttonPrompt.Button.collider.enabled = usable;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the sprite variant from the item's place in the list. A lone prompt gets
        /// CenterAlone; otherwise the first is Left, the last is Right and the rest are Center, so
        /// three prompts give Left, Center, Right.
        /// </summary>
        void AddWithPos(ButtonPrompt buttonPrompt, bool makePixelPerfect, float deltaBetweenButtonsValue, System.Collections.Generic.List<PromptType> disabledDefaults, int totalCount, int currentIndex)
        {
            if (totalCount == 1)
            {
                Add(buttonPrompt.Type, buttonPrompt.Label, makePixelPerfect, deltaBetweenButtonsValue, disabledDefaults, ButtonPrompt.Position.CenterAlone);
            }
            else if (currentIndex == 0)
            {
                Add(buttonPrompt.Type, buttonPrompt.Label, makePixelPerfect, deltaBetweenButtonsValue, disabledDefaults, ButtonPrompt.Position.Left);
            }
            else if(currentIndex == totalCount - 1)
            {
                Add(buttonPrompt.Type, buttonPrompt.Label, makePixelPerfect, deltaBetweenButtonsValue, disabledDefaults, ButtonPrompt.Position.Right);
            }
            else
            {
                Add(buttonPrompt.Type, buttonPrompt.Label, makePixelPerfect, deltaBetweenButtonsValue, disabledDefaults, ButtonPrompt.Position.Center);
            }
        }

        void Add(PromptType promptType, string promptString, bool makePixelPerfect, float deltaBetweenButtonsValue, System.Collections.Generic.List<PromptType> disabledDefaults, ButtonPrompt.Position pos)
        {
            // Creates the prefab as a child of the prompts container.
            UnityEngine.GameObject go = NGUITools.AddChild(_promptsContainer.gameObject, _buttonPromptPrefab.gameObject);

            ButtonPrompt buttonPrompt = go.GetComponent<ButtonPrompt>();
            buttonPrompt.SetSprite(pos);
            buttonPrompt.gameObject.SetActive(true);
            
            // The prefab needs a child named "PromptButton" with a BoxCollider, since both are
            // dereferenced below without a check.
            UnityEngine.GameObject button = buttonPrompt.transform.FindChild("PromptButton").gameObject;
            SetInFocusAndActivate setInFocus = button.GetComponent<SetInFocusAndActivate>();

            if (setInFocus != null) {
                // Writes into slot 0 of InputsToFake the generic input that matches the prompt
                // type. Types not listed leave the prefab's slot unchanged.
                switch (promptType)
                {
                    case PromptType.eA_Button:
                        setInFocus.InputsToFake[0] = UIFocusController.GenericInputs.InputsCountStart;
                        break;
                    case PromptType.eStart_Button:
                        setInFocus.InputsToFake[0] = UIFocusController.GenericInputs.Start;
                        break;
                    case PromptType.eB_Button:
                        setInFocus.InputsToFake[0] = UIFocusController.GenericInputs.Back;
                        break;
                    case PromptType.eX_Button:
                        setInFocus.InputsToFake[0] = UIFocusController.GenericInputs.Action1;
                    break;
                    case PromptType.eY_Button:
                        setInFocus.InputsToFake[0] = UIFocusController.GenericInputs.Action2;
                        break;
                    case PromptType.eLB_Button:
                        setInFocus.InputsToFake[0] = UIFocusController.GenericInputs.LeftBumper;
                        break;
                    case PromptType.eRB_Button:
                        setInFocus.InputsToFake[0] = UIFocusController.GenericInputs.RightBumper;
                        break;
                }
            }

            if (buttonPrompt.Sprite != null) {
                // Type is set only when the prefab has a sprite, and SetPromptUsable finds prompts
                // by Type.
                buttonPrompt.Type = promptType;
                buttonPrompt.Sprite.width = (int)buttonPrompt.Width;
                buttonPrompt.Sprite.height = (int)buttonPrompt.Height;
            }

            if (buttonPrompt.TextField != null) {
                buttonPrompt.TextField.text = promptString;
            }

            (button.collider as BoxCollider).size = new Vector3(buttonPrompt.Width, buttonPrompt.Height, 1);
			
            _activePrompts.Add(go);
            
            // The background width is the sum of every prompt's width plus one gap between each
            // pair of neighbours. For example, widths 100 and 120 with a gap of 20 give 240.
            float totalBarWidth = 0.0f;
            foreach (UnityEngine.GameObject prompt in _activePrompts)
            {
                totalBarWidth += NGUIMath.CalculateRelativeWidgetBounds(prompt.transform).size.x;
            }
            _primaryBackground.GetComponent<UISprite>().width = (int)(totalBarWidth + ((_activePrompts.Count - 1) * DeltaBetweenButtonPrompts));
            
            
            // The start x is the background's left edge plus half the width of the prompt just
            // added. Every prompt is then placed there in turn, stepping by its width plus the
            // gap. With the numbers above, a background centred at 0 and the 120-wide prompt just
            // added, the start is -120 + 60 = -60, and the next prompt goes at -60 + 100 + 20 =
            // 60.
            float runningTempX = _primaryBackground.GetComponent<UISprite>().CalculateBounds().center.x - (_primaryBackground.GetComponent<UISprite>().width / 2.0f) + (buttonPrompt.Width / 2.0f);
            foreach (UnityEngine.GameObject prompt in _activePrompts)
            {
                prompt.gameObject.transform.localPosition = new Vector3(runningTempX, 0, 0);
                runningTempX += NGUIMath.CalculateRelativeWidgetBounds(prompt.transform).size.x + DeltaBetweenButtonPrompts;
            }

            // The panel is refreshed so the repositioned widgets are rebuilt.
            _buttonPromptsBar.GetComponent<UIPanel>().Refresh();
            
			// This must come after the prompt is added to _activePrompts, because SetPromptUsable
			// only touches listed prompts.
			if(disabledDefaults != null && disabledDefaults.Contains(promptType)) {
				SetPromptUsable(promptType, false);
			}
        }

		/// <summary>
		/// Only deactivates the prompt objects, which remain children of the container. Throws if
		/// no prompt list exists.
		/// </summary>
		public void RemoveAllPrompts()
		{
			foreach (UnityEngine.GameObject buttonToClear in _activePrompts) {
				buttonToClear.SetActive(false);
			}
			
			_activePrompts.Clear();
		}
		
		/// <summary>
		/// Leaves _activePrompts null, so Set or SetPopupPrompts must run again before
		/// SetPromptUsable or RemoveAllPrompts.
		/// </summary>
		public void Destroy()
		{
			RemoveAllPrompts();
			_activePrompts = null;
		}
	}
}
