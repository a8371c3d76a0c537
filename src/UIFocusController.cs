/*
 * While active, each frame polls UnityInputDevice1 for directional, select, back and generic
 * button or trigger input. Direction input moves focus inside a UINavigation grid registered per
 * device by SetFocusGroup. Focus changes reach the objects as UICamera.Notify hover messages and
 * reach listeners through the focus events. Focus is stored per device after a device mapping, so
 * several devices can share one entry. Start creates the dictionaries every other method reads;
 * navigation also needs a current focus set through SetFocus, and Lock/Unlock suspend input while
 * remembering Activate and Deactivate requests.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameFramework;
using Game;

public class UIFocusController : MonoBehaviour {

  const Game.UISound.SoundEvent kDefaultHighlightSound = Game.UISound.SoundEvent.eGeneric;
  const Device DefaultDevice = Device.UnityInputDevice1;
  /// <summary>
  /// Example: a trigger at 0.5 counts as pressed, and the release comes only once its value is back
  /// within ±0.3.
  /// </summary>
  const float _kTriggerThreshold = 0.3f;

  /// <summary>
  /// Message names sent to focused objects through UICamera.Notify.
  /// </summary>
  public const string OnPressMethod = "OnPress";
  public const string OnHoverMethod = "OnHover";
  public const string OnClickMethod = "OnClick";
  public const string OnDirectionalInputMethod = "OnDirectionalInput";

  /// <summary>
  /// These start as empty delegates so they can be invoked without null checks, unlike the input
  /// events, which are checked before each call.
  /// </summary>
  public System.Action<GameObject, Device> OnPressEvent = delegate { };
  public System.Action<GameObject, Device> OnReleaseEvent = delegate { };
  public System.Action<GameObject, Device> OnUnfocusEvent = delegate { };
  public System.Action<GameObject, Device> OnFocusEvent = delegate { };

  /// <summary>
  /// One list per device id 0–5 of trigger input names currently held past the threshold, so each
  /// crossing raises one press and one release.
  /// </summary>
  private List<string>[] _triggers = new List<string>[6];

  /// <summary>
  /// Values index InputNames: buttons Select (0) to Start (6) lie in [InputsCountStart,
  /// InputsCountEnd), and the triggers LeftTrigger (7) and RightTrigger (8) lie in [InputsCountEnd,
  /// AxisCountEnd). The count markers share their values with real inputs.
  /// </summary>
  public enum GenericInputs {
    InputsCountStart,
    Select = InputsCountStart,
    Back,
    Action1,
    Action2,
    LeftBumper,
    RightBumper,
    Start,
    InputsCountEnd,

    LeftTrigger = InputsCountEnd,
    RightTrigger,
    AxisCountEnd
  };

  /// <summary>
  /// Same order as GenericInputs; its nine entries cover values 0 to 8 only.
  /// </summary>
  public static readonly InputUtils.eInput[] InputNames = new InputUtils.eInput[] {
    InputUtils.eInput.UI_Select,
    InputUtils.eInput.UI_Back,
    InputUtils.eInput.UI_Action1,
    InputUtils.eInput.UI_Action2,
    InputUtils.eInput.UI_LeftBumper,
    InputUtils.eInput.UI_RightBumper,
    InputUtils.eInput.UI_Start,
    InputUtils.eInput.UI_LeftTrigger,
    InputUtils.eInput.UI_RightTrigger
  };

  public delegate void InputSelectReceived(bool isDown, Device device);

  public delegate void InputBackReceived(bool isDown, Device device);

  public delegate void InputCustomReceived();

  public delegate void InputGenericReceived(GenericInputs input, bool isDown, Device device);

  public event InputSelectReceived OnInputSelectReceived;
  public event InputBackReceived OnInputBackReceived;
  public event InputCustomReceived OnInputCustomReceived;
  public event InputGenericReceived OnInputGenericReceived;

  public event System.Action<bool, Device> OnPause = delegate {
  };

  /// <summary>
  /// While _isLocked is set, _bufferedIsActive holds the state Unlock restores.
  /// </summary>
  private bool _isActive = false;
  private bool _bufferedIsActive = false;
  private bool _isLocked = false;

  private Dictionary<Device, GameObject> _currentFocus;

  /// <summary>
  /// RepeatDelay is in seconds and is compared with the time accumulated in _repeatCount.
  /// </summary>
  public bool RepeatMode = true;
  public float RepeatDelay = 0.5f;

  /// <summary>
  /// _repeatCount is keyed by the physical device; 0 means the next held direction navigates at
  /// once.
  /// </summary>
  private Dictionary<Device, float> _repeatCount;
  private Dictionary<Device, Device> _deviceMapping;
  private Dictionary<Device, Game.UINavigation> _navGroup;
  private Game.UISound.SoundEvent _highlightSound = kDefaultHighlightSound;
  private bool _syncSound = true;

  /// <summary>
  /// Identity mappings and zero repeat counts are filled for devices 0 to 5, since GetDeviceMapping
  /// and HandleDirectionalInputs index them without checks.
  /// </summary>
  void Start() {

    for (int i = 0; i < _triggers.Length; i++) {
      _triggers [i] = new List<string>();
    }

    _deviceMapping = new Dictionary<Device, Device>();
    _navGroup = new Dictionary<Device, Game.UINavigation>();
    _repeatCount = new Dictionary<Device, float>();
    _currentFocus = new Dictionary<Device, GameObject>();

    for (int i = 0; i < 6; i++) {
      _deviceMapping[(Device)i] = (Device)i;
      _repeatCount[(Device)i] = 0;
    }
  }

  void Update() {
    if (_isActive) {
      HandleInputs();
    }
  }

  /// <summary>
  /// Unity calls this on pause and resume; the listeners always receive UnityInputDevice1.
  /// </summary>
  public void OnApplicationPause(bool pause) {
    OnPause(pause, Device.UnityInputDevice1);
  }

  /// <summary>
  /// The custom callback runs first, then direction, select, back and generic inputs, all for
  /// UnityInputDevice1 only.
  /// </summary>
  private void HandleInputs() {

    if (OnInputCustomReceived != null)
      OnInputCustomReceived();

    Device i = Device.UnityInputDevice1;
    HandleDirectionalInputs(i);
    HandleSelectionInput(i);
    HandleBackInput(i);
    HandleGenericInputs(i);
  }

  /// <summary>
  /// The break reports at most one button change per frame in enum order, so if Select and Back go
  /// down together only Select is sent; the trigger loop likewise reports one change per frame.
  /// </summary>
  private void HandleGenericInputs(Device device) {

    for (int i= (int)GenericInputs.InputsCountStart; i < (int)GenericInputs.InputsCountEnd; i++) {
      GenericInputs enumInput = (GenericInputs)i;

      if (GetButtonDown(enumInput, device)) {
        if (OnInputGenericReceived != null)
          OnInputGenericReceived(enumInput, true, device);

        break;

      } else if (GetButtonUp(enumInput, device)) {
        if (OnInputGenericReceived != null)
          OnInputGenericReceived(enumInput, false, device);

        break;
      }
    }

    for (int i=(int)GenericInputs.InputsCountEnd; i < (int)GenericInputs.AxisCountEnd; i++) {

      int deviceId = (int)device;
      GenericInputs enumInput = (GenericInputs)i;
      string inputFullName = InputUtils.GetInputName(InputNames[(uint)enumInput], (int)device);

      float axisValue = GetAxis(enumInput, device);

      // The name is recorded only when a handler received the press, so with no handler the press
      // is evaluated again each frame.
      if ((axisValue > _kTriggerThreshold || axisValue < -_kTriggerThreshold) && !_triggers[deviceId].Contains(inputFullName)) {

        if (OnInputGenericReceived != null) {
          OnInputGenericReceived(enumInput, true, device);
          _triggers[deviceId].Add(inputFullName);
        }

        break;
      } else if ((axisValue <= _kTriggerThreshold && axisValue >= -_kTriggerThreshold) && _triggers[deviceId].Contains(inputFullName)) {

        if (OnInputGenericReceived != null) {
          OnInputGenericReceived(enumInput, false, device);
          _triggers[deviceId].Remove(inputFullName);
        }

        break;
      }
    }
  }

  /// <summary>
  /// Nothing happens unless the mapped device has both a group and a current focus.
  /// </summary>
  private void HandleDirectionalInputs(Device device) {
    Device deviceMapping = GetDeviceMapping(device);

    GameObject go;
    if (_navGroup.ContainsKey(deviceMapping) && _currentFocus.TryGetValue(deviceMapping, out go)) {

      //Handle release
      if (_repeatCount[device] > 0 && InputUtils.GetInputQuadrant((int)device) == InputUtils.eInputQuadrant.None) {
        // A nonzero count with no quadrant means the direction was let go; the focused object
        // receives None, and the count returns to 0 so the next push moves at once.
        UICamera.Notify(go, OnDirectionalInputMethod, InputUtils.eInputQuadrant.None);
        _repeatCount[device] = 0;
      }

      //Handle directional input
      if (InputUtils.GetInputQuadrant((int)device) != InputUtils.eInputQuadrant.None && _navGroup[deviceMapping] != null && _navGroup[deviceMapping].HasFocus()) {

        // In repeat mode the first frame navigates and starts the timer, and later frames below
        // RepeatDelay only add time. The frame after it passes resets to 0, so the next frame
        // navigates again; with 0.5 s a held direction steps about twice a second. Normal mode
        // parks the count at 0.1, so nothing moves until the release resets it.
        if (RepeatMode) {
          //RepeatMode
          if (_repeatCount[device] == 0) {
            _repeatCount[device] += Time.deltaTime;
            HandleNavigation(InputUtils.GetInputQuadrant((int)device), deviceMapping);

          }
          else if (_repeatCount[device] < RepeatDelay) {
            _repeatCount[device] += Time.deltaTime;
          }
          else {
            //After delay
            _repeatCount[device] = 0;
          }

        } else {
          //Normal mode
          if (_repeatCount[device] == 0) {
            _repeatCount[device] = 0.1f;
            HandleNavigation(InputUtils.GetInputQuadrant((int)device), deviceMapping);
          }
        }
      }
    }
  }

  private void HandleSelectionInput(Device device) {
    Device deviceMapping = GetDeviceMapping(device);

    // InputsCountStart has the same value as Select.
    if (UIFocusController.GetButtonDown(UIFocusController.GenericInputs.InputsCountStart, device)) {

      if (OnInputSelectReceived != null) {
        OnInputSelectReceived(true, device);
      }

      GameObject go;
      // Press and release go to the focused object of the mapped device, while listeners receive
      // the physical device.
      if (_currentFocus.TryGetValue(deviceMapping, out go)) {
        UICamera.Notify(go, OnPressMethod, true);
        OnPressEvent(go, device);
      }

    } else if (UIFocusController.GetButtonUp(UIFocusController.GenericInputs.InputsCountStart, device)) {

      if (OnInputSelectReceived != null) {
        OnInputSelectReceived(false, device);
      }

      GameObject go;
      if (_currentFocus.TryGetValue(deviceMapping, out go)) {
        UICamera.Notify(go, OnPressMethod, false);
        OnReleaseEvent(go, device);
      }
    }
  }

  /// <summary>
  /// Only the first matching case runs each frame, so Escape is reported as Back only when the Back
  /// button has no change.
  /// </summary>
  private void HandleBackInput(Device device) {

    if (UIFocusController.GetButtonDown(UIFocusController.GenericInputs.Back, device)) {

      if (OnInputBackReceived != null) {
        OnInputBackReceived(true, device);
      }

    } else if (UIFocusController.GetButtonUp(UIFocusController.GenericInputs.Back, device)) {

      if (OnInputBackReceived != null) {
        OnInputBackReceived(false, device);
      }

    } else if (UnityEngine.Input.GetKeyDown(KeyCode.Escape)) {

      if (OnInputBackReceived != null) {
        OnInputBackReceived(true, device);
      }

    } else if (UnityEngine.Input.GetKeyUp(KeyCode.Escape)) {

      if (OnInputBackReceived != null) {
        OnInputBackReceived(false, device);
      }
    }
  }

  /// <summary>
  /// The grid moves first and UpdateVisual then syncs the stored focus; an unhandled direction
  /// still reaches UpdateVisual.
  /// </summary>
  private void HandleNavigation(InputUtils.eInputQuadrant direction, Device device) {
    switch (direction) {
      case InputUtils.eInputQuadrant.Down:
        _navGroup [device].NavigateDown();
        break;
      case InputUtils.eInputQuadrant.Up:
        _navGroup [device].NavigateUp(-1, true);
        break;
      case InputUtils.eInputQuadrant.Left:
        _navGroup [device].NavigateLeft();
        break;
      case InputUtils.eInputQuadrant.Right:
        _navGroup [device].NavigateRight();
        break;
      default:
        break;
    }

    UpdateVisual(direction, device);
  }

  /// <summary>
  /// Each of the |nbSteps| steps moves one row, down for positive and up for negative; -3 gives
  /// three NavigateUp calls, each followed by a visual update. The device is used as given, without
  /// the mapping.
  /// </summary>
  public void HandleScrollBarNavigation(int nbSteps, Device device) {

    for (int i = 0; i < Mathf.Abs(nbSteps); i++) {

      if (nbSteps > 0) {
        _navGroup [device].NavigateDown();
        UpdateVisual(InputUtils.eInputQuadrant.Down, device);
      }

      if (nbSteps < 0) {
        _navGroup [device].NavigateUp(-1, true);
        UpdateVisual(InputUtils.eInputQuadrant.Up, device);
      }
    }
  }

  /// <summary>
  /// The direction is sent to the object focused before the move, because ChangeFocus then replaces
  /// it with the grid's new focus item. Sound is not skipped here, so a changed focus plays the
  /// highlight sound.
  /// </summary>
  private void UpdateVisual(InputUtils.eInputQuadrant direction, Device device) {
    UICamera.Notify(GetFocus(device), OnDirectionalInputMethod, direction);

    GameObject nextItem = _navGroup[device].GetCurrentFocusItem();
    ChangeFocus(nextItem, device);
  }

  /// <summary>
  /// Replaces any group for the device with a grid that starts without focus; the highlight sound
  /// and sync flag are shared by all devices, so the latest call sets them.
  /// </summary>
  public void SetFocusGroup(List<List<GameObject>> mapNav, Device device, UINavigation.eLoopType loopType = UINavigation.eLoopType.None, Game.UISound.SoundEvent soundNav = Game.UISound.SoundEvent.eGeneric, bool syncSound = true) {
    UINavigation nav = new UINavigation(mapNav, loopType);
    _navGroup [device] = nav;
    _highlightSound = soundNav;
    _syncSound = syncSound;
  }

  /// <summary>
  /// Registers for UnityInputDevice1 and leaves syncSound at true.
  /// </summary>
  public void SetFocusGroup(List<List<GameObject>> mapNav, UINavigation.eLoopType loopType = UINavigation.eLoopType.None, Game.UISound.SoundEvent soundNav = Game.UISound.SoundEvent.eGeneric) {
    SetFocusGroup(mapNav, Device.UnityInputDevice1, loopType, soundNav);
  }

  public UINavigation GetFocusGroup(Device device) {
    UINavigation nav = null;

    _navGroup.TryGetValue(device, out nav);
    return nav;
  }

  /// <summary>
  /// Destroy clears the old grid before the entry is removed.
  /// </summary>
  public void ResetFocusGroup(Device device = Device.UnityInputDevice1) {
    UINavigation nav;

    if (_navGroup.TryGetValue(device, out nav)) {
      nav.Destroy();
      _navGroup.Remove(device);
    }
  }

  /// <summary>
  /// The group is looked up by the physical device, while the focus is stored under the mapped one.
  /// </summary>
  public void SetFocus(GameObject go, Device device, bool skipSound = true) {
    Device deviceMapping = GetDeviceMapping(device);

    UINavigation nav = null;
    if (_navGroup.Count > 0 && _navGroup.TryGetValue(device, out nav)) {

      if (GameFramework.DeviceExt.IsLocalUser(device)) {

        // In the single-player layout, clearing focus turns off the collider on each grid item,
        // which makes UINavigation treat them as disabled; focusing an object whose collider is
        // off turns them back on.
        if (InputManagerAbstractionLayer.isTwoPlayerLayout == false) {
          if(go == null) {
            Collider c = null;
            foreach (List<GameObject> lgo in nav.Map) {
              foreach (GameObject g in lgo) {
                if(g != null)
                  c = g.GetComponent<Collider>();
                if(c != null)
                  c.enabled = false;
              }
            }
          }
          else if (go.GetComponent<Collider>() != null && go.GetComponent<Collider> ().enabled == false) {
            Collider c = null;
            foreach (List<GameObject> lgo in nav.Map) {
              foreach (GameObject g in lgo) {
                if(g != null)
                  c = g.GetComponent<Collider>();
                if(c != null)
                  c.enabled = true;
              }
            }
          }
        }
      }

      // Keeps the grid indices in step; an object outside the grid leaves them as they were.
      nav.SetCurrentFocusItem(go);
    }

    ChangeFocus(go, deviceMapping, skipSound);
  }

  /// <summary>
  /// Clears focus for each device from UnityInputDevice1 up to but not including 6.
  /// </summary>
  public void UnsetFocus(bool skipSound = true) {
    for (int i = (int)Device.UnityInputDevice1; i < 6; i++) {
      SetFocus(null, (Device)i, skipSound);
    }
  }

  public GameObject GetFocus(Device device) {
    GameObject go;

    _currentFocus.TryGetValue(device, out go);

    return go;
  }

  /// <summary>
  /// Nothing happens when the object is already focused for this device, so no sound or events
  /// repeat. The old object loses hover only if no other device still focuses it, but its unfocus
  /// event fires anyway.
  /// </summary>
  private void ChangeFocus(GameObject go, Device device, bool skipSound = false) {
    GameObject currentFocus = null;
    _currentFocus.TryGetValue(device, out currentFocus);

    if (currentFocus != go) {
      if (currentFocus != null) {
        if (!IsFocusedByOtherDevice(currentFocus, device))
          UICamera.Notify(currentFocus, OnHoverMethod, false);

        OnUnfocusEvent(currentFocus, device);
        _currentFocus.Remove(device);
      }

      if (go != null) {
        _currentFocus[device] = go;
        UICamera.Notify(go, OnHoverMethod, true);

        if (!skipSound) {
          Game.UISound.Play(Game.UISound.SoundType.eHighlight, _highlightSound, _syncSound);
        }

        OnFocusEvent(go, device);
      }
    }
  }

  private bool IsFocusedByOtherDevice(GameObject go, Device currentDevice) {
    foreach (KeyValuePair<Device, GameObject> item in _currentFocus) {
      if (item.Key != currentDevice && item.Value == go) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Afterwards input handling for device1 reads and writes the focus and group stored under
  /// device2.
  /// </summary>
  public void SetDeviceMapping(Device device1, Device device2) {
    _deviceMapping[device1] = device2;
  }

  /// <summary>
  /// Uses the dictionary indexer, so a device outside the six filled in Start throws
  /// KeyNotFoundException.
  /// </summary>
  private Device GetDeviceMapping(Device device) {
    return _deviceMapping[device];
  }

  /// <summary>
  /// Sends every device from UnityInputDevice1 through 4 to UnityInputDevice1's entries.
  /// </summary>
  public void MapAllDeviceToDefault() {
    for (int i = (int)Device.UnityInputDevice1; i <= 4; i++) {
      SetDeviceMapping((Device)i, Device.UnityInputDevice1);
    }
  }

  public void ResetDevicesMapping() {
    for (int i = 0; i < 6; i++) {
      _deviceMapping[(Device)i] = (Device)i;
    }
  }

  /// <summary>
  /// Focus and group are read for the device as given, not for its mapping.
  /// </summary>
  public FocusData GetCurrentFocusData(Device device) {
    return new FocusData {
      Focus = GetFocus(device),
      DeviceMapping = GetDeviceMapping(device),
      HighlightSound = _highlightSound,
      NavGroup = GetFocusGroup(device),
      SyncSound = _syncSound,
    };
  }

  /// <summary>
  /// Builds the device-specific input name from InputNames and queries the input layer singleton.
  /// </summary>
  public static bool GetButtonDown(GenericInputs input, Device device) {
    return InputManagerAbstractionLayer.Instance.GetButtonDown(InputUtils.GetInputName(InputNames[(uint)input], (int)device));
  }

  public static bool GetButtonUp(GenericInputs input, Device device) {
    return InputManagerAbstractionLayer.Instance.GetButtonUp(InputUtils.GetInputName(InputNames[(uint)input], (int)device));
  }

  public static float GetAxis(GenericInputs input, Device device) {
    return InputManagerAbstractionLayer.Instance.GetAxis(InputUtils.GetInputName(InputNames[(uint)input], (int)device));
  }

  /// <summary>
  /// While locked, Activate and Deactivate only change the state Unlock restores. Example: an
  /// active controller is locked, saving true; Deactivate saves false, so Unlock leaves it
  /// inactive.
  /// </summary>
  public void Activate() {
    if (_isLocked) {
      _bufferedIsActive = true;
    } else {
      _isActive = true;
    }
  }

  public void Deactivate() {
    if (_isLocked) {
      _bufferedIsActive = false;
    } else {
      _isActive = false;
    }
  }

  /// <summary>
  /// A second Lock returns early so the saved state is not overwritten by the forced false.
  /// </summary>
  public void Lock() {
    if (_isLocked)
      return;

    _isLocked = true;
    _bufferedIsActive = _isActive;
    _isActive = false;
  }

  public void Unlock() {
    if (!_isLocked)
      return;

    _isLocked = false;
    _isActive = _bufferedIsActive;
  }
}
