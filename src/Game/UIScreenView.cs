using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Base of every screen view. The view instantiates its prefab under the destination object,
    /// resolves its assets, and reports what happens on screen to its listeners through
    /// OnUIScreenViewEvent (entered, left, focused, selections, navigation).
    /// </summary>
    public abstract class UIScreenView : IUIScreenView
    {
        public delegate void UIScreenViewEvent(UIEventID eventId, object obj);

        /// <summary>
        /// A player's focus, numbered like the devices it is cast from.
        /// </summary>
        public enum ePlayerFocus
        {
            Player1,
            Player2,
            Player3,
            Player4,
            Player5,
            Player6
        }

        public event UIScreenViewEvent OnUIScreenViewEvent;

        /// <summary>
        /// The sound event played for each kind of UI sound; views may replace an entry.
        /// </summary>
        protected Dictionary<UISound.SoundType, UISound.SoundEvent> _soundMap;

        private readonly UIScreenID _type;
        private readonly UnityEngine.Object _prefab;
        private readonly GameObject _destObj;
        private GameObject _uiObject;
        private Device _primaryDevice = Device.UnityInputDevice1;
        private readonly List<GameObject> _ownedObjects = new List<GameObject>();

        private UIFocusController.InputBackReceived _inputBackListener;
        private UIFocusController.InputSelectReceived _inputSelectListener;
        private UIFocusController.InputGenericReceived _inputGenericListener;
        private bool _speechBackRegistered;

        protected UIScreenView(UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj)
        {
            _type = uiScreenId;
            _prefab = prefab;
            _destObj = destObj;
            UIScreenViewMgr.Instance.RegisterView(this);
            Init();
        }

        public UIScreenID Type
        {
            get { return _type; }
        }

        /// <summary>
        /// The root object instantiated from the screen's prefab.
        /// </summary>
        public GameObject uiObject
        {
            get { return _uiObject; }
        }

        /// <summary>
        /// The device that drives this screen.
        /// </summary>
        public virtual Device PrimaryDevice
        {
            get { return _primaryDevice; }
            set { _primaryDevice = value; }
        }

        /// <summary>
        /// The local device that controls the game on this machine (the main user's).
        /// </summary>
        protected Device LocalControllingDevice
        {
            get { return ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device; }
        }

        #region Life cycle

        /// <summary>
        /// Instantiates the prefab (hidden) under the destination object and resolves the assets.
        /// </summary>
        protected virtual void Init()
        {
            _soundMap = new Dictionary<UISound.SoundType, UISound.SoundEvent>
            {
                { UISound.SoundType.eSelect, UISound.SoundEvent.eGeneric },
                { UISound.SoundType.eBack, UISound.SoundEvent.eGeneric },
                { UISound.SoundType.eHighlight, UISound.SoundEvent.eGeneric },
                { UISound.SoundType.eError, UISound.SoundEvent.eGeneric }
            };

            _uiObject = _prefab != null
                ? (GameObject)UnityEngine.Object.Instantiate(_prefab)
                : new GameObject(_type.ToString());
            if (_destObj != null)
            {
                _uiObject.transform.parent = _destObj.transform;
            }
            _uiObject.SetActive(false);

            ResolveAssets();
        }

        /// <summary>
        /// Finds the screen's widgets on uiObject.
        /// </summary>
        protected virtual void ResolveAssets()
        {
        }

        /// <summary>
        /// Puts the screen back to its first state.
        /// </summary>
        protected virtual void Reset()
        {
        }

        public virtual void Show()
        {
            _uiObject.SetActive(true);
            if (!_speechBackRegistered)
            {
                GlobalSpeechHelper.onBack += OnSpeechBackEvent;
                _speechBackRegistered = true;
            }
        }

        public virtual void Hide()
        {
            UnegisterOnSpeechBackEvent();
            _uiObject.SetActive(false);
        }

        /// <summary>
        /// While another screen (a popup) has the focus, this screen's input listeners hear nothing.
        /// </summary>
        private bool _unfocused;

        public virtual void Focus()
        {
            _unfocused = false;
            DispatchEvent(UIEventID.eScreenFocused, this);
        }

        public virtual void Unfocus()
        {
            _unfocused = true;
            DispatchEvent(UIEventID.eScreenUnfocused, this);
        }

        public virtual void Destroy()
        {
            UnegisterOnSpeechBackEvent();
            RemoveInputBackListener();
            RemoveInputSelectListener();
            RemoveInputGenericListener();

            foreach (GameObject owned in _ownedObjects)
            {
                if (owned != null)
                {
                    UnityEngine.Object.Destroy(owned);
                }
            }
            _ownedObjects.Clear();

            if (_uiObject != null)
            {
                // Off at once, so its scripts no longer update with the view gone.
                _uiObject.SetActive(false);
                UnityEngine.Object.Destroy(_uiObject);
                _uiObject = null;
            }

            OnUIScreenViewEvent = null;
            UIScreenViewMgr.Instance.UnregisterView(this);
        }

        /// <summary>
        /// Tells the listeners the screen has finished entering.
        /// </summary>
        protected void OnEntered()
        {
            DispatchEvent(UIEventID.eScreenEntered, this);
        }

        /// <summary>
        /// Tells the listeners the screen has finished leaving.
        /// </summary>
        protected void OnLeft()
        {
            DispatchEvent(UIEventID.eScreenLeft, this);
        }

        /// <summary>
        /// Ties an object created at run time to this view: it is destroyed with the view.
        /// </summary>
        protected void AddOwnedObject(GameObject obj)
        {
            _ownedObjects.Add(obj);
        }

        #endregion

        #region Events

        public void DispatchEvent(UIEventID eventId, object obj = null)
        {
            UIScreenViewEvent handler = OnUIScreenViewEvent;
            if (handler != null)
            {
                handler(eventId, obj);
            }
        }

        /// <summary>
        /// Reports a selection; a locked item plays the error sound instead of the select sound.
        /// </summary>
        protected void OnItemSelected(object data, Device device, bool isLocked = false, bool skipSound = false)
        {
            if (!skipSound)
            {
                PlaySoundEvent(isLocked ? UISound.SoundType.eError : UISound.SoundType.eSelect);
            }
            DispatchEvent(UIEventID.eItemSelection, new EventData.ItemSelectionData(device, data));
        }

        /// <summary>
        /// Reports a back navigation; without data the view itself is sent.
        /// </summary>
        protected void OnBackSelected(object data = null, bool skipSound = false)
        {
            if (!skipSound)
            {
                PlaySoundEvent(UISound.SoundType.eBack);
            }
            DispatchEvent(UIEventID.eNavBack, data ?? this);
        }

        /// <summary>
        /// Reports a forward navigation; without data the view itself is sent.
        /// </summary>
        protected void OnContinueSelected(object data = null)
        {
            PlaySoundEvent(UISound.SoundType.eSelect);
            DispatchEvent(UIEventID.eNavContinue, data ?? this);
        }

        /// <summary>
        /// A spoken "back" acts as the back button.
        /// </summary>
        protected virtual void OnSpeechBackEvent()
        {
            OnBackSelected();
        }

        protected void UnegisterOnSpeechBackEvent()
        {
            if (_speechBackRegistered)
            {
                GlobalSpeechHelper.onBack -= OnSpeechBackEvent;
                _speechBackRegistered = false;
            }
        }

        #endregion

        #region Input listeners

        protected void AddInputBackListener(UIFocusController.InputBackReceived listener)
        {
            RemoveInputBackListener();
            _inputBackListener = (isDown, device) => { if (!_unfocused) listener(isDown, device); };
            UIScreenViewMgr.Instance.FocusController.OnInputBackReceived += _inputBackListener;
        }

        protected void RemoveInputBackListener()
        {
            if (_inputBackListener != null)
            {
                UIScreenViewMgr.Instance.FocusController.OnInputBackReceived -= _inputBackListener;
                _inputBackListener = null;
            }
        }

        protected void AddInputSelectListener(UIFocusController.InputSelectReceived listener)
        {
            RemoveInputSelectListener();
            _inputSelectListener = (isDown, device) => { if (!_unfocused) listener(isDown, device); };
            UIScreenViewMgr.Instance.FocusController.OnInputSelectReceived += _inputSelectListener;
        }

        protected void RemoveInputSelectListener()
        {
            if (_inputSelectListener != null)
            {
                UIScreenViewMgr.Instance.FocusController.OnInputSelectReceived -= _inputSelectListener;
                _inputSelectListener = null;
            }
        }

        protected void AddInputGenericListener(UIFocusController.InputGenericReceived listener)
        {
            RemoveInputGenericListener();
            _inputGenericListener = (input, isDown, device) => { if (!_unfocused) listener(input, isDown, device); };
            UIScreenViewMgr.Instance.FocusController.OnInputGenericReceived += _inputGenericListener;
        }

        protected void RemoveInputGenericListener()
        {
            if (_inputGenericListener != null)
            {
                UIScreenViewMgr.Instance.FocusController.OnInputGenericReceived -= _inputGenericListener;
                _inputGenericListener = null;
            }
        }

        #endregion

        #region Presentation

        /// <summary>
        /// Starts the clip with the given index on a screen animator.
        /// </summary>
        protected void PlayAnimation(Animator animator, int animationIndex)
        {
            animator.SetInteger("Transition", animationIndex);
        }

        /// <summary>
        /// Shows or hides the background shared by the menus.
        /// </summary>
        protected void SetCommonBackgroundVisibility(bool visible)
        {
            CommonBackground background = UnityEngine.Object.FindObjectOfType(typeof(CommonBackground)) as CommonBackground;
            if (background != null)
            {
                if (visible)
                {
                    background.Show();
                }
                else
                {
                    background.Hide();
                }
            }
        }

        protected void PlaySoundEvent(UISound.SoundType soundType, bool syncSound = false)
        {
            UISound.SoundEvent soundEvent;
            if (!_soundMap.TryGetValue(soundType, out soundEvent))
            {
                soundEvent = UISound.SoundEvent.eGeneric;
            }
            UISound.Play(soundType, soundEvent, syncSound);
        }

        #endregion
    }
}
