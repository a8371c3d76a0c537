/*
 * Wraps a handle to a party controller in the "Xone" native library. The constructor creates the
 * handle, and Dispose destroys it and sets it to zero. IsValid tests for zero, and most queries
 * then return false, or -1 for ErrorCode, instead of calling native code. Update is meant to be
 * polled and raises OnGameSessionReady on every call while the game session is ready and unranked,
 * not just once.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using IntPtr = System.IntPtr;

/** @brief A proxy for the native %PartyController */
public class PartyController : IDisposable {

    /** @cond INTERNAL */
    protected class Native {
        /// <summary>
        /// No EntryPoint is given, so the exported symbol must match this method name; the other
        /// imports map to PartyController_-prefixed exports.
        /// </summary>
        [DllImport ("Xone")]
        public static extern IntPtr CreatePartyController ();
        [DllImport("Xone", EntryPoint = "PartyController_Destroy")]
        public static extern void Destroy (IntPtr native);
        [DllImport("Xone", EntryPoint = "PartyController_GetErrorCode")]
        public static extern int GetErrorCode (IntPtr native);
        [DllImport("Xone", EntryPoint = "PartyController_GetGameSessionLocalUser")]
        public static extern uint GetGameSessionLocalUser (IntPtr native);
        [DllImport("Xone", EntryPoint = "PartyController_GetRemoteMemberXuid")]
        public static extern IntPtr GetRemoteMemberXuid (IntPtr native);
        [DllImport("Xone", EntryPoint = "PartyController_GetPartyStateChanged")]
        [return:MarshalAs(UnmanagedType.I1)]
        public static extern bool GetPartyStateChanged (IntPtr native);
        [DllImport("Xone", EntryPoint = "PartyController_IsGameSessionReady")]
        [return:MarshalAs(UnmanagedType.I1)]
        public static extern bool IsGameSessionReady (IntPtr native);
        [DllImport("Xone", EntryPoint = "PartyController_IsSessionRanked")]
        [return:MarshalAs(UnmanagedType.I1)]
        public static extern bool IsGameSessionRanked (IntPtr native);
        [DllImport("Xone", EntryPoint = "PartyController_DoesPartySessionExist")]
        [return:MarshalAs(UnmanagedType.I1)]
        public static extern bool DoesPartySessionExist (IntPtr native);
        [DllImport("Xone", EntryPoint = "PartyController_IsPartyInAnotherTitle")]
        [return:MarshalAs(UnmanagedType.I1)]
        public static extern bool IsPartyInAnotherTitle (IntPtr native);
        [DllImport("Xone", EntryPoint = "PartyController_IsUserMemberInGameSession")]
        [return:MarshalAs(UnmanagedType.I1)]
        public static extern bool IsUserMemberInGameSession (IntPtr native);
        [DllImport("Xone", EntryPoint = "PartyController_GetNameOfReadyGameSession")]
        public static extern IntPtr GetNameOfReadyGameSession (IntPtr native);
    }
    /** @endcond */

    /** @cond INTERNAL */
    protected IntPtr _native;
    private static Action tm;
    /** @endcond */

    public Action OnGameSessionReady = () => { };

    /**
     * @brief Constructor
     *
     * This allocates a new @a PartyController via native code.
     */
    public PartyController() {
        _native = Native.CreatePartyController();
    }
    /** @cond INTERNAL */
    public void Dispose () {
        if (IsValid ()) {
            Native.Destroy (_native);
            // Zeroing the handle makes IsValid false, so a second Dispose or any later guarded
            // query does not touch the destroyed native object.
            _native = IntPtr.Zero;
        }
        GC.SuppressFinalize (this);
    }
    /** @endcond */
    
    public void Update(){
        // The ranked query runs only for a ready session. The handler fires again on each call for
        // as long as both conditions hold.
        if (IsValid () && IsGameSessionReady() && !IsGameSessionRanked()) {
            this.OnGameSessionReady();
        }
    }
     
    public bool PartyStateChanged {
		get { return IsValid () ? Native.GetPartyStateChanged (_native) : false; }
	}
	
	public bool IsGameSessionReady () {
		return IsValid () ? Native.IsGameSessionReady (_native) : false;
	}
	
	public bool IsGameSessionRanked () {
		return IsValid () ? Native.IsGameSessionRanked (_native) : false;
	}
	
	public bool IsValid () {
        return _native != IntPtr.Zero;
    }
       
    public bool IsPartyInAnotherTitle () {
        return IsValid () ? Native.IsPartyInAnotherTitle (_native) : false;
    }
    
    public bool DoesPartySessionExist(){
        return IsValid () ? Native.DoesPartySessionExist (_native) : false;
    }
    
    public bool IsUserMemberInGameSession(){
        return IsValid () ? Native.IsUserMemberInGameSession (_native) : false;
    }
    
    public string GetRemoteMemberXuid (){
        string result = null;
        IntPtr resultNative = Native.GetRemoteMemberXuid (_native);
        if (resultNative != IntPtr.Zero) {
            // Reads the returned pointer as a null-terminated UTF-16 string. A zero pointer yields
            // null here.
            result = Marshal.PtrToStringUni (resultNative);
        }
        return result;
    }
    
    public string GetNameOfReadyGameSession(){
        // Unlike GetRemoteMemberXuid, a zero pointer gives an empty string rather than null.
        string name = string.Empty;
		IntPtr str = Native.GetNameOfReadyGameSession(_native);
		if(str != IntPtr.Zero)
		{
			name = Marshal.PtrToStringUni(str);
		}
        return name;
    }

    /**
     * @brief %Result %code of failure
     * @retval value %Result %code of failure, or -1 if there is no native object
     */
	public int ErrorCode { 
		get { return IsValid () ? Native.GetErrorCode (_native) : -1; }
	}

    public IntPtr GetNative () {
        // The handle stays owned by this object and becomes invalid after Dispose.
        return _native;
    }
}
