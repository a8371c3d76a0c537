/*
 * Wraps a Unity Camera and blends its field of view, an offset and its position boundaries toward
 * the settings of a Zone_Camera. StartTransition records the current values as the start and the
 * zone's values as the target. Update then calls UpdateTransition on each unpaused frame, easing
 * the values by the chrono's elapsed time. Once the zone's transition time has passed, everything
 * snaps to the target.
 */
using UnityEngine;
using GameFramework;

public class Sellaria_Camera : Sellaria_GameObject
{
	/// <summary>
	/// Each axis limit comes as a flag and a value; StartTransition treats a value whose flag is
	/// clear as unset.
	/// </summary>
	[System.Serializable]
	public class CameraBoundaries
	{
		public bool mb_YMinimum;
		public float mf_YMinimum;
		public bool mb_YMaximum;
		public float mf_YMaximum;
		
		public bool mb_XMinimum;
		public float mf_XMinimum;
		public bool mb_XMaximum;
		public float mf_XMaximum;
		
		public bool mb_ZMinimum;
		public float mf_ZMinimum;
		public bool mb_ZMaximum;
		public float mf_ZMaximum;
		
		/// <summary>
		/// Copies every flag and value field by field, so the two objects stay independent
		/// afterwards.
		/// </summary>
		public void Copy(CameraBoundaries ao_OtherCameraBoundaries)
		{
			mb_YMinimum = ao_OtherCameraBoundaries.mb_YMinimum;
			mf_YMinimum = ao_OtherCameraBoundaries.mf_YMinimum;
			mb_YMaximum = ao_OtherCameraBoundaries.mb_YMaximum;
			mf_YMaximum = ao_OtherCameraBoundaries.mf_YMaximum;
			
			mb_XMinimum = ao_OtherCameraBoundaries.mb_XMinimum;
			mf_XMinimum = ao_OtherCameraBoundaries.mf_XMinimum;
			mb_XMaximum = ao_OtherCameraBoundaries.mb_XMaximum;
			mf_XMaximum = ao_OtherCameraBoundaries.mf_XMaximum;
			
			mb_ZMinimum = ao_OtherCameraBoundaries.mb_ZMinimum;
			mf_ZMinimum = ao_OtherCameraBoundaries.mf_ZMinimum;
			mb_ZMaximum = ao_OtherCameraBoundaries.mb_ZMaximum;
			mf_ZMaximum = ao_OtherCameraBoundaries.mf_ZMaximum;
		}
	};
	
	[SerializeField] private Camera	mo_Camera = null;
	public Camera po_Camera { get { return mo_Camera; } set { mo_Camera = value; } }
	
	/// <summary>
	/// The offset is only stored and blended here; other code reads it through GetOffset.
	/// </summary>
	private Vector3	mv3_Offset = new Vector3();
	public Vector3 GetOffset() { return mv3_Offset; }
	private void SetOffset(Vector3 av3_Offset) { mv3_Offset = av3_Offset; }
	
	private float mf_FOV = 110.0f;
	private float GetFOV() { return mf_FOV; }
	/// <summary>
	/// po_Camera must be set first, since the FOV is pushed straight to the camera.
	/// </summary>
	private void SetFOV(float af_FOV) { mf_FOV = af_FOV; po_Camera.fieldOfView = mf_FOV; }
	
	// CameraTransition
	private float mf_TransitionTime = 0.0f;
	private bool mb_Transitionning = false;
	// FOV
	private float mf_StartFOV = 0.0f;
	private float mf_TargetFOV = 0.0f;
	// Offset
	private Vector3 mv3_StartOffset = new Vector3();
	private Vector3 mv3_TargetOffset = new Vector3();
	// Boundaries
	private Chrono mo_TransitionChrono = new Chrono();
    private CameraBoundaries mo_StartCameraBoundaries = new CameraBoundaries();
    private CameraBoundaries mo_TargetCameraBoundaries = new CameraBoundaries();
    /// <summary>
    /// Live boundaries that are changed in place during transitions. This must be assigned before
    /// StartTransition, which dereferences it.
    /// </summary>
    public CameraBoundaries mo_CameraBoundaries = null;
	
    private bool IsTransitionning()
    {
        return mb_Transitionning;
    }
	
	public CameraBoundaries GetCameraBoundaries()
	{
		return mo_CameraBoundaries;
	}
	
	protected override void Awake()
	{
		base.Awake();
        // Falls back to a Camera on the same GameObject, then reads its FOV as the starting value.
        if(mo_Camera == null)
        {
            mo_Camera = GetComponent<Camera>();
        }
		SetFOV(mo_Camera.fieldOfView);
		SetOffset(Vector3.zero);
        return;
	}
	protected override void Start ()
	{
		base.Start();
		return;
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		return;
	}
	protected override void Update()
	{
		base.Update();
		if(GameFlowManager.IsPaused() == true)
		{
			return;
		}
		
		// Paused frames return above, so UpdateTransition is not called on them.
		if(IsTransitionning() == true)
		{
			UpdateTransition(Time.deltaTime);
		}
        return;
	}
	
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if(GameFlowManager.IsPaused() == true)
		{
			return;
		}
	}
	
	public void StartTransition(Zone_Camera ao_CameraZone)
	{
		// Timers
		mo_TransitionChrono.Reset();
		mo_TransitionChrono.Start();
		// If the elapsed time already reaches this value, the first UpdateTransition snaps
		// straight to the target without blending.
		mf_TransitionTime = ao_CameraZone.GetTransitionTime();
		// Boundaries
        mo_StartCameraBoundaries.Copy(GetCameraBoundaries());
        mo_TargetCameraBoundaries.Copy(ao_CameraZone.GetCameraBoundaries());
        
        // A start limit whose flag is clear takes the camera's current position on that axis, so
        // the blend begins where the camera is. The Z limits are not adjusted here.
        mo_StartCameraBoundaries.mf_XMaximum = mo_StartCameraBoundaries.mb_XMaximum ? mo_StartCameraBoundaries.mf_XMaximum : GetPosition().x;
        mo_StartCameraBoundaries.mf_XMinimum = mo_StartCameraBoundaries.mb_XMinimum ? mo_StartCameraBoundaries.mf_XMinimum : GetPosition().x;
        mo_StartCameraBoundaries.mf_YMaximum = mo_StartCameraBoundaries.mb_YMaximum ? mo_StartCameraBoundaries.mf_YMaximum : GetPosition().y;
        mo_StartCameraBoundaries.mf_YMinimum = mo_StartCameraBoundaries.mb_YMinimum ? mo_StartCameraBoundaries.mf_YMinimum : GetPosition().y;
        
        // The flags switch to the target's at once; only the float limits are blended.
        mo_CameraBoundaries.mb_XMaximum = mo_TargetCameraBoundaries.mb_XMaximum;
		mo_CameraBoundaries.mb_XMinimum = mo_TargetCameraBoundaries.mb_XMinimum;
		mo_CameraBoundaries.mb_YMaximum = mo_TargetCameraBoundaries.mb_YMaximum;
		mo_CameraBoundaries.mb_YMinimum = mo_TargetCameraBoundaries.mb_YMinimum;
		// FOV
		mf_StartFOV = GetFOV();
		mv3_StartOffset = GetOffset();
		mf_TargetFOV = ao_CameraZone.GetFOV();
		mv3_TargetOffset = ao_CameraZone.GetOffset();
		// Activate
		mb_Transitionning = true;
	}
	
	private void UpdateTransition(float af_Time)
	{
		if(mo_TransitionChrono.GetTime() < mf_TransitionTime)
		{
			// The arguments are elapsed time, start value, change and duration. For example, a FOV
			// going from 60 to 90 over 2 seconds passes a change of 30.
			SetFOV(Equations.EaseInOutQuad(mo_TransitionChrono.GetTime(), mf_StartFOV, mf_TargetFOV - mf_StartFOV, mf_TransitionTime));
			Vector3 v3_Offset = GetOffset();
			v3_Offset.x = Equations.EaseInOutQuad(mo_TransitionChrono.GetTime(), mv3_StartOffset.x, mv3_TargetOffset.x - mv3_StartOffset.x, mf_TransitionTime);
			v3_Offset.y = Equations.EaseInOutQuad(mo_TransitionChrono.GetTime(), mv3_StartOffset.y, mv3_TargetOffset.y - mv3_StartOffset.y, mf_TransitionTime);
			v3_Offset.z = Equations.EaseInOutQuad(mo_TransitionChrono.GetTime(), mv3_StartOffset.z, mv3_TargetOffset.z - mv3_StartOffset.z, mf_TransitionTime);
			SetOffset(v3_Offset);
			
			// Boundaries use EaseNone rather than the quadratic ease used for FOV and offset, and
			// the Z limits are not blended.
			mo_CameraBoundaries.mf_XMaximum = Equations.EaseNone(mo_TransitionChrono.GetTime(), mo_StartCameraBoundaries.mf_XMaximum, mo_TargetCameraBoundaries.mf_XMaximum - mo_StartCameraBoundaries.mf_XMaximum, mf_TransitionTime);
			mo_CameraBoundaries.mf_XMinimum = Equations.EaseNone(mo_TransitionChrono.GetTime(), mo_StartCameraBoundaries.mf_XMinimum, mo_TargetCameraBoundaries.mf_XMinimum - mo_StartCameraBoundaries.mf_XMinimum, mf_TransitionTime);
			mo_CameraBoundaries.mf_YMaximum = Equations.EaseNone(mo_TransitionChrono.GetTime(), mo_StartCameraBoundaries.mf_YMaximum, mo_TargetCameraBoundaries.mf_YMaximum - mo_StartCameraBoundaries.mf_YMaximum, mf_TransitionTime);
			mo_CameraBoundaries.mf_YMinimum = Equations.EaseNone(mo_TransitionChrono.GetTime(), mo_StartCameraBoundaries.mf_YMinimum, mo_TargetCameraBoundaries.mf_YMinimum - mo_StartCameraBoundaries.mf_YMinimum, mf_TransitionTime);
			
			// Evaluated before the chrono advances by af_Time, so it is still true at this point;
			// the transition ends through the else branch on a later call.
			mb_Transitionning = mo_TransitionChrono.GetTime() < mf_TransitionTime;
			mo_TransitionChrono.Update(af_Time);
		}
		else
		{
			SetFOV(mf_TargetFOV);
			SetOffset(mv3_TargetOffset);
			// The final copy also applies the target's Z limits and all of its flags.
			mo_CameraBoundaries.Copy(mo_TargetCameraBoundaries);
			mb_Transitionning = false;
		}
	}
};
