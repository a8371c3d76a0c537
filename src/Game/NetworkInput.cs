/*
 * Mirrors one player's controller state across the network so that input queries give the same
 * answers on the owning peer and on observers. On the owner, Update samples a fixed set of axes
 * and buttons from InputManagerAbstractionLayer into two dictionaries. SerializeNetworkView packs
 * those values into a byte stream, and DeserializeNetworkView unpacks the same layout into an
 * observer's dictionaries. GetAxis and GetButton read the dictionaries after rewriting a device
 * suffix in the requested name. Sampling starts only after SetInputNamesForNetworkUser has rebuilt
 * the tables and set the synced flag, and Start registers the object with the multiplayer sync
 * view.
 */
using System.Collections.Generic;

using UnityEngine;
using GameFramework.debug.control;
using Action = System.Action;
using debug = GameFramework.debug;


namespace Game {

public class NetworkInput : MonoBehaviour, IStateSyncedObject {
	/// <summary>
	/// The pause flag is stored on the shared abstraction layer singleton, so it affects every
	/// reader of that instance.
	/// </summary>
	[RPC] void RPC_InformOfPause(bool pause)
	{
		InputManagerAbstractionLayer.Instance.AllowOnlyObserverUI = pause;
	}
	
	void Awake() {
		InputUtils.Initialize();

		// Builds the lookup tables for device 0. _axisNames is static, so rewriting its entries
		// renames the keys for every NetworkInput. The generated names must be unique, or Add
		// throws.
		_inputAxis = new Dictionary<string, float>(_axisNames.Length);
		for(int index = 0; index < _axisNames.Length; ++index) {
			_axisNames[index] = InputUtils.GetInputName(_axisInputNames[index], 0);
			_inputAxis.Add(_axisNames[index], 0.0F);
		}

		_inputButtons = new Dictionary<string,Button>(_buttonsNames.Length);
		for(int index = 0; index < _buttonsNames.Length; ++index) {
			_buttonsNames[index] = InputUtils.GetInputName(_buttonsInputNames[index], 0);
			_inputButtons.Add(_buttonsNames[index], new Button());
		}
		
		// Until this is set, GetAxis and GetButton return neutral values even when a key matches.
		_isInitialized = true;
	}
		
	/// <summary>
	/// Rebuilds both tables for the given device, replacing the tables built in Awake. deviceId
	/// indexes _inputSuffixes, so it must lie in 0..7. Setting _isSynced is what lets Update start
	/// sampling.
	/// </summary>
	[RPC] public void SetInputNamesForNetworkUser(int deviceId) {
		GameFramework.debug.Log.Network( "NetworkInput.SetInputNamesForNetworkUser - Setting input for device: " + (GameFramework.Device)deviceId);
		
		_inputAxis = new Dictionary<string, float>(_axisNames.Length);
		for(int index = 0; index < _axisNames.Length; ++index) {
			_axisNames[index] = InputUtils.GetInputName(_axisInputNames[index], deviceId);
			GameFramework.debug.Log.Network( "NetworkInput.SetInputNamesForNetworkUser - Currently adding: " + _axisNames[index] + " To the axis list");
			_inputAxis.Add(_axisNames[index], 0);
		}
		
		_inputButtons = new Dictionary<string, Button>(_buttonsNames.Length);
		for(int index = 0; index < _buttonsNames.Length; ++index) {
			_buttonsNames[index] = InputUtils.GetInputName(_buttonsInputNames[index], deviceId);
			GameFramework.debug.Log.Network( "NetworkInput.SetInputNamesForNetworkUser - Currently adding: " + _buttonsNames[index] + " To the button list");
			_inputButtons.Add(_buttonsNames[index], new Button());	
		}
		
		_localDeviceSuffix = _inputSuffixes[deviceId];
		GameFramework.debug.Log.Network( "NetworkInput.SetInputNamesForNetworkUser - The new local suffix is: " + _localDeviceSuffix);
		_isSynced = true;
	}
	
	void Start() {
		ManagerSingleton<MultiplayerManager>.Instance.InputSyncNetworkView.AddStateSyncedObject(this);
	}
    
	void Update() {
		// Only the owning peer samples local input; observers get their values through
		// DeserializeNetworkView.
		if(!networkView.isMine) {
			return;
		}
		
		if(!_isSynced) {
			return;
		}
		
		User mainUser = ManagerSingleton<GlobalData>.Instance.Session.MainUser;
		// Recomputed every frame, this overwrites the suffix chosen in SetInputNamesForNetworkUser
		// with the main user's current device, or the first suffix when there is no main user.
		_localDeviceSuffix = mainUser != null ? _inputSuffixes[(int)mainUser.Device] : _inputSuffixes[0];
		
		foreach(string axisName in _axisNames) {
			_inputAxis[axisName] = InputManagerAbstractionLayer.Instance.GetAxis(axisName);
		}
		
		foreach(string buttonName in _buttonsNames) {
			// Button is a class, so setting Get on the instance taken from the dictionary updates
			// the stored entry without writing it back.
			Button button = _inputButtons[buttonName];
			button.Get = InputManagerAbstractionLayer.Instance.GetButton(buttonName);
		}
	}

	public float GetAxis(string axisName) {
		// Any "_C4" in the requested name is replaced by the local suffix before lookup. For
		// example, "Name_C4" becomes "Name_C1" when the local suffix is "_C1".
		axisName = axisName.Replace(_networkDeviceSuffix, _localDeviceSuffix);
		
		float axis = 0.0F;
		if(_inputAxis.TryGetValue(axisName, out axis)) {
			// A hit re-arms the error flag. The first miss after a hit logs and clears the flag,
			// and later misses stay silent, so each run of misses logs once.
			_newAxisError = true;
			
            return _isInitialized ? axis : 0.0F;
		}
		
		if(_newAxisError) {
			GameFramework.debug.Log.Network( "ERROR(NetworkInput): Axis: " + axisName + " is not registered in the dictionary");
			_newAxisError = false;
		}
		
		return 0.0F;
	}

	public bool GetButton(string buttonName) {
		buttonName = buttonName.Replace(_networkDeviceSuffix, _localDeviceSuffix);
		
		Button button = new Button();
		if(_inputButtons.TryGetValue(buttonName, out button)) {
			_newButtonError = true;
			
			return _isInitialized ? button.Get : false;
		}
		
		if(_newButtonError) {
			GameFramework.debug.Log.Network( "ERROR(NetworkInput): Button: " + buttonName + " is not registered in the dictionary");
			_newButtonError = false;
		}
		
		return false;
	}

	/// <summary>
	/// Edge queries are not mirrored; only held state crosses the network, so these always report
	/// false.
	/// </summary>
	public bool GetButtonDown(string buttonName) {
		return false;
	}

	public bool GetButtonUp(string buttonName) {
		return false;
	}
	
	/// <summary>
	/// Wire layout in order: one value per axis in _axisNames order, a short of button bits, then
	/// one byte for the fielding control scheme. DeserializeNetworkView reads exactly this order,
	/// so any change must be made on both sides.
	/// </summary>
	public void SerializeNetworkView(System.IO.BinaryWriter writer) {
		foreach(string axisName in _axisNames) {
			writer.Write(FloatCompression.FloatToByte(_inputAxis[axisName], 1));
		}

		short buttons = 0;
		foreach(string buttonName in _buttonsNames) {
			// Shifting before the OR puts the first button in the highest used bit. With ten
			// buttons and only Fielding_Throw held, the result is 1 shifted left nine times, which
			// is 512. A short holds at most 16 buttons this way.
			buttons <<= 1;
			if(_inputButtons[buttonName].Get) {
				buttons |= 1;
			}
		}
		
		writer.Write(buttons);
		
		// Falls back to Classic when there is no main user.
		eFielderControlScheme fielderControlScheme = eFielderControlScheme.Classic;
		User user = ManagerSingleton<GlobalData>.Instance.Session.MainUser;
		if(user != null) {
			fielderControlScheme = user.Options.FieldingControlScheme;
		}
			
		writer.Write((byte)((int)fielderControlScheme));
	}

	public void DeserializeNetworkView(System.IO.BinaryReader reader, int number) {
		NetworkInput.DeserializeNetworkView(this, reader);
	}
	
	/// <summary>
	/// Reads and discards one record, keeping the stream aligned when no instance is there to
	/// receive it.
	/// </summary>
	public static void FlushStreamData(System.IO.BinaryReader reader) {
		NetworkInput.DeserializeNetworkView(null, reader);
	}
	
	static void DeserializeNetworkView(NetworkInput networkInput, System.IO.BinaryReader reader) {
		foreach(string axisName in _axisNames) {
			// Each axis is read as a signed byte and expanded with the same second argument the
			// writer used.
			sbyte byteAxis = reader.ReadSByte();
			if( networkInput != null ) { 
				networkInput._inputAxis[axisName] = FloatCompression.ByteToFloat(byteAxis, 1);
			}
		}
		
		// These are read even when the instance is null, so a flush consumes four axis bytes, two
		// button bytes and one scheme byte.
		short buttons = reader.ReadInt16();
		byte fielderControlScheme = reader.ReadByte();
		
		if(networkInput != null) { 
			// Walks the buttons from last to first, taking the lowest bit each time, which
			// reverses the writer's shifts. For example, 512 yields true only at index 0.
			for(int index = _buttonsNames.Length-1; index >= 0; --index) {
				string buttonName = _buttonsNames[index];
				networkInput._inputButtons[buttonName].Get = (buttons & 1) == 0 ? false : true;
				buttons >>= 1;
			}

			networkInput.FielderControlScheme = (eFielderControlScheme)fielderControlScheme;
		}
	}

	public bool StateSyncRequired {
		get {
			return true;
		}
	}
	
	public eStateSyncedObjectType StateSyncedObjectType {
		get {
			return eStateSyncedObjectType.Input;
		}
	}
	
	public int StateSyncedObjectNumber {
		get {
			return 0;
		}
	}
	
	public int StateSyncSkipPerUpdate {
		get {
			return 0;
		}
	}
	
	void OnDestroy() {
		// The manager may already be destroyed, so the object unregisters only while the manager
		// is still valid.
		if(ManagerSingleton<MultiplayerManager>.IsValid()) {
			ManagerSingleton<MultiplayerManager>.Instance.InputSyncNetworkView.RemoveStateSyncedObject(this);
		}
	}
	
	public bool IsNetworkObserver {
		get {
			return !networkView.isMine;
		}
	}

	private class Button {
		public bool Get;
	};
	
	
	Dictionary<string, Button>           _inputButtons;
	Dictionary<string, float>            _inputAxis;
	
	/// <summary>
	/// This is the text that GetAxis and GetButton replace with _localDeviceSuffix in every
	/// requested name.
	/// </summary>
	const string _networkDeviceSuffix = "_C4";
	string _localDeviceSuffix = "_C0";
	/// <summary>
	/// Indexed by device id; both the RPC's deviceId and the main user's device must stay within
	/// these eight entries.
	/// </summary>
	readonly string[] _inputSuffixes = {"_C0", "_C1", "_C2", "_C3", "_C4", "_C5", "_C6", "_C7"};
	
	/// <summary>
	/// Parallel to _axisNames: entry i here produces the key stored at _axisNames[i], and this
	/// order is also the wire order.
	/// </summary>
	static readonly InputUtils.eInput[] _axisInputNames = {
		InputUtils.eInput.AnalogHorizontal,
		InputUtils.eInput.AnalogVertical,
		InputUtils.eInput.DPad_Horizontal,
		InputUtils.eInput.DPad_Vertical,
	};
	
	static readonly string[] _axisNames = {
		"AnalogHorizontal",
		"AnalogVertical",
		"DPad_Horizontal",
		"DPad_Vertical",
	};
	
	/// <summary>
	/// Paired with _buttonsNames in the same way. This order sets the bit positions in the
	/// serialized short, so both peers must use the same order.
	/// </summary>
	static readonly InputUtils.eInput[] _buttonsInputNames = {
		InputUtils.eInput.Fielding_Throw,
		InputUtils.eInput.Fielding_Switch,
		InputUtils.eInput.UI_LeftBumper,
		InputUtils.eInput.UI_RightBumper,
		InputUtils.eInput.Pitching_Pitch,
		InputUtils.eInput.Pitching_PickOff,
		InputUtils.eInput.UI_Back,
		InputUtils.eInput.UI_Action2,
		InputUtils.eInput.UI_Action1,
		InputUtils.eInput.UI_Select,
	};
	
	static readonly string[] _buttonsNames = {
		"Fielding_Throw",
		"Fielding_Switch",
		"UI_LeftBumper",
		"UI_RightBumper",
		"Pitching_Pitch",
		"Pitching_PickOff",
		"UI_Back",
		"UI_Action2",
		"UI_Action1",
		"UI_Select",
	};
	
	bool _isInitialized = false;
	bool _isSynced = false;
	
	/// <summary>
	/// Both flags start true so that the very first miss is logged.
	/// </summary>
	bool _newButtonError = true;
	bool _newAxisError = true;

	public eFielderControlScheme FielderControlScheme; }
}
