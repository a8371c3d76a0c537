using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu( "BRIVERIO/Controls/Joystick" )]
[RequireComponent( typeof( Transform ) )]
public class InputController : InputControl 
{

	// How long the raycast is to check for a collision
	public const float mf_CollisionRayLength = 200f;

    // Number of mouse buttons that are to be tracked
    private const int ki_NumMouseButtons = 2;
   
    // The number of allocated spaces at the start
    private const int ki_TouchListInitialSize = 10;
    private const int ki_AssignmentTouchListInitialSize = 1;

    
    // The default camera used
    public Camera mo_DefaultCamera;
    
    // Singleton instance
    private static InputController mo_Instance;
           
    /// <summary>
    /// The mv2_Axis holds vectors representing the direction of the control
    /// an AI will utilize.  The mb_AxisValid is used to indicate whether the axis is valid
    /// or not.
    /// </summary>
    private Vector2[] mv2_Axis;
    private bool[] mb_AxisValid;
	
	// the layerMask used to determine what is clickable
    public LayerMask mo_ClickableLayers;
	
	// track whether I want to process touches or not
	public bool mb_Enabled = true;

    /// <summary>
    /// The touch lists contains all the touches currently being processed
    ///  The active touch list contains all the touches being a part of the
    /// active set which means the touches that have the availability of having
    /// inputs assigned to them.
    /// 
    /// A touch number is the index into the active set, this number is used
    /// when using the SetInput functions.  This allows various inputs to be
    /// setup as multi-touch capabable.
    /// </summary>
    private List<TouchInfo> mto_Touches;
    private Dictionary<InputControl,List<sAssignedTouch>> mto_AssignedTouchMap;
    private Dictionary<InputControl, List<sAssignedTouch>> mto_AssignedTouchToRemoveMap;
    private List<InputControl> mto_InputControlsToRemove;
    private List<TouchInfo> mto_NewTouches;
    private List<TouchInfo> mto_TouchesToRemove;

    private InputControl.eControlMode me_CurrentMode = eControlMode.ke_None;

	//The maximum number of touches that can be assigned to this component
	public int mi_NumMappableTouches = 1;
	
	//Buttons support
	private Buttons mo_Buttons;

	//holds targeting information via touch
	private TouchTargets mo_TouchTargets;

	//Awake is called when the corresponding script has been loaded
    protected override void Awake()
    {
        base.Awake();

		//store this location for safe keeping
        mo_Instance = this;

		//allocate lists
        mto_AssignedTouchMap = new Dictionary<InputControl,List<sAssignedTouch>>();
        // Capacities only preallocate; the lists grow past these sizes as needed.
        mto_Touches = new List<TouchInfo>( ki_TouchListInitialSize );
        mto_NewTouches = new List<TouchInfo>( ki_TouchListInitialSize );
        mto_TouchesToRemove = new List<TouchInfo>( ki_TouchListInitialSize );
        mto_AssignedTouchToRemoveMap = new Dictionary<InputControl,List<sAssignedTouch>>();
        mto_InputControlsToRemove = new List<InputControl>();
        
		// Buttons support
		mo_Buttons = new Buttons();

		mo_TouchTargets = new TouchTargets();

        // Axis support
        mv2_Axis = new Vector2[(int)eAxis.ke_Count];
        mb_AxisValid = new bool[(int)eAxis.ke_Count];

		// make sure that the default camera is set to the main camera
		if ( null == mo_DefaultCamera )
		{
			// Camera.main can be null when no camera is tagged MainCamera, leaving touches
			// assigned to a null camera.
			mo_DefaultCamera = Camera.main;
		}

    }
	
	//Start is called on the frame when a script is enabled just before any of the Update methods is called the first time.
    protected override void Start()
    {
        base.Start();
    }

	//OnDestroy is called when the MonoBehaviour will be destroyed.
    protected override void OnDestroy()
    {
        base.OnDestroy();

		//kill the instance when we are destroyed
        mo_Instance = null;
    }

	//return the stored instance
    public static InputController GetInstance()
    {
        return mo_Instance;
    }

	/// <summary>
	/// Sets the axis given the axis and vector
	/// </summary>
	/// <param name="ae_Axis">Ae_ axis.</param>
	/// <param name="v2_Value">V2_ value.</param>
	public override void SetAxis( eAxis ae_Axis , Vector2 v2_Value )
    {
        if( ae_Axis != eAxis.ke_None )
        {
            // ke_None is skipped because it has no slot; ke_Count and other out-of-range values
            // would throw.
            mv2_Axis[(int)ae_Axis].x = v2_Value.x;
            mv2_Axis[(int)ae_Axis].y = v2_Value.y;
            mb_AxisValid[(int)ae_Axis] = true;
        }
    }

	/// <summary>
	/// Determines whether the HasAxisValue has a value the specified axis.
	/// </summary>
	/// <returns><c>true</c> if this instance has axis value the specified axis; otherwise, <c>false</c>.</returns>
	/// <param name="ae_Axis">Ae_ axis.</param>
	public bool HasAxisValue( eAxis ae_Axis )
    {
        // Valid flags are cleared every Update by ResetAxis, so a value set before that is lost.
        return mb_AxisValid[(int)ae_Axis];
    }

	/// <summary>
	/// Rerturns the specified axis axis.
	/// </summary>
	/// <returns>The axis.</returns>
	/// <param name="ae_Axis">Ae_ axis.</param>
	public Vector2 GetAxis( eAxis ae_Axis )
    {
        return mv2_Axis[(int)ae_Axis];
    }

	/// <summary>
	/// Reset this instance.
	/// </summary>
	public void ResetAxis()
    {
        for( int i = 0 ; i < (int)eAxis.ke_Count ; ++i )
        {
            mv2_Axis[i].x = mv2_Axis[i].y = 0;
            mb_AxisValid[i] = false;
        }
    }

	/// <summary>
	/// Gets the clickable layer mask.
	/// </summary>
	/// <returns>The clickable layer mask.</returns>
	public int GetClickableLayerMask()
    {
        return (int)mo_ClickableLayers;
    }

	/// <summary>
	/// Gets the touch list.
	/// </summary>
	/// <returns>The touch list.</returns>
	public IEnumerable GetTouchList()
    {
        return mto_Touches.AsReadOnly();
    }

	/// <summary>
	/// Adds the touch.
	/// </summary>
	/// <param name="ao_Touch">Ao_ touch.</param>
	private void AddTouch( TouchInfo ao_Touch )
    {
        mto_Touches.Add( ao_Touch );
    }

	/// <summary>
	/// Sets the current mode.
	/// </summary>
	/// <param name="ae_Mode">Ae_ mode.</param>
	public void SetCurrentMode( InputControl.eControlMode ae_Mode )
    {
        me_CurrentMode = ae_Mode;
    }

	/// <summary>
	/// Gets the current mode.
	/// </summary>
	/// <value>The current mode.</value>
	public InputControl.eControlMode CurrentMode 
    {
        get { return me_CurrentMode; }
    }

	/// <summary>
	/// Buttons down.
	/// </summary>
	/// <param name="ae_ButtonID">Ae_ button I.</param>
	public void ButtonDown( Buttons.eButtonID ae_ButtonID )
    {
        mo_Buttons.ButtonDown( ae_ButtonID );
    }

	/// <summary>
	/// Determines whether the IsButtonDown specified ae_ButtonID.
	/// </summary>
	/// <returns><c>true</c> if this instance is button down the specified ae_ButtonID; otherwise, <c>false</c>.</returns>
	/// <param name="ae_ButtonID">Ae_ button I.</param>
	public bool IsButtonDown( Buttons.eButtonID ae_ButtonID )
    {
        return mo_Buttons.IsButtonDown( ae_ButtonID );
    }

	/// <summary>
	/// Resets the buttons.
	/// </summary>
	private void ResetButtons()
    {
        mo_Buttons.ResetButtons();
    }

	
	/// <summary>
	/// Sends the touch target.
	/// </summary>
	/// <param name="ae_TouchTargetID">Ae_ touch target I.</param>
	/// <param name="av3_target">Av3_target.</param>
	public void SendTouchTarget( TouchTargets.eTouchTargetID ae_TouchTargetID , Vector3 av3_target )
    {
        mo_TouchTargets.SendTouchTarget( ae_TouchTargetID , av3_target );
    }

	/// <summary>
	/// Determines whether the HasTouchTarget specified ae_TouchTargetID.
	/// </summary>
	/// <returns><c>true</c> if this instance has touch target the specified ae_TouchTargetID; otherwise, <c>false</c>.</returns>
	/// <param name="ae_TouchTargetID">Ae_ touch target I.</param>
	public bool HasTouchTarget( TouchTargets.eTouchTargetID ae_TouchTargetID )
    {
        return mo_TouchTargets.HasTouchTarget( ae_TouchTargetID );
    }

	/// <summary>
	/// Gets the touch target.
	/// </summary>
	/// <returns>The touch target.</returns>
	/// <param name="ae_TouchTargetID">Ae_ touch target I.</param>
	public Vector3 GetTouchTarget( TouchTargets.eTouchTargetID ae_TouchTargetID )
    {
        return mo_TouchTargets.GetTouchTarget( ae_TouchTargetID );
    }

	/// <summary>
	/// Resets the touch targets.
	/// </summary>
	private void ResetTouchTargets()
    {
        mo_TouchTargets.Reset();
    }

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void Update()
    {

		//Make sure to update all the touches we are currently processing
        foreach( TouchInfo o_TouchInfo in mto_Touches )
        {
            // Touches are updated before cleaning so Exists reflects the current frame.
            o_TouchInfo.Update();
        }
        
		//get any touches we should no longer be processing
        CleanInvalidTouches();

		//reset the values holding our input control axis
        ResetAxis();

		//make sure to reset our button states
        ResetButtons();

		//update our button states
        mo_Buttons.Update();

		//update our touch targets for input
		mo_TouchTargets.Update();

		//check to see if we are enabled for touch processing
		if ( !mb_Enabled )
		{
			// When disabled, axes, buttons and targets are still reset above, and base.Update is
			// skipped.
			return;
		}
		
        //  a list for our new touches
        mto_NewTouches.Clear();

		//make sure that we loop through all of our touches to see if they are new
        foreach( Touch o_NewTouch in Input.touches )
        {
            // Only Began touches are new; later phases are tracked through the TouchInfo objects
            // already in mto_Touches.
            if(  o_NewTouch.phase == TouchPhase.Began )
                mto_NewTouches.Add( new TouchscreenTouch( o_NewTouch.fingerId ) );
        }
       
        // While loading, new touches are dropped entirely and never added to mto_Touches.
        if ( GameFlowManager.IsLoading() == false ) 
		{
			//Now assign inputs to any areas the new touches have touched
			foreach( TouchInfo o_TouchInfo in mto_NewTouches )
			{
				//create a touch collision struct to get the touch collision result
				sTouchCollision s_TouchCollision = new sTouchCollision();

				// find the clicked control if any
				if( CollideTouchPoint( o_TouchInfo.GetPosition() , ref s_TouchCollision ))
				{
					//we collided with a control , check to see if it will take the touch
					AssignTouch( o_TouchInfo , s_TouchCollision.o_CollidedControl , s_TouchCollision.o_Camera );

					//see if that control would not take the touch
					if ( !s_TouchCollision.o_CollidedControl.mb_TakeTouch )
					{
						//let this control take the touch
						AssignTouch( o_TouchInfo , this , mo_DefaultCamera);
					}
				}
				else
				{
					//we didnt collide with any control , just natively assign the control
					AssignTouch(o_TouchInfo, this , mo_DefaultCamera );
				}
				
				// add the new Touch to our container
				AddTouch( o_TouchInfo );
			}
		}
		
		//call our base class update
        base.Update();
    }

	/// <summary>
	/// Collide the touch point.
	/// </summary>
	/// <returns><c>true</c>, if touch point was collided, <c>false</c> otherwise.</returns>
	/// <param name="av2_TouchPosition">Av2_ touch position.</param>
	/// <param name="ao_TouchCollision">Ao_ touch collision.</param>
	public bool CollideTouchPoint( Vector2 av2_TouchPosition , ref sTouchCollision ao_TouchCollision )
    {
        //loop through all of our cameras we have
        for( int i = Camera.allCameras.Length - 1 ; i >= 0 ; i-- )
        {
            Camera o_TestCamera = Camera.allCameras[i];

            Ray o_Ray = o_TestCamera.ScreenPointToRay( av2_TouchPosition );

            RaycastHit o_HitInfo = new RaycastHit();

            // Cameras are tried from last to first; the first hit stops the search even if that
            // collider has no enabled InputControl, so a blocking collider hides controls on other
            // cameras.
            if( Physics.Raycast( o_Ray , out o_HitInfo , mf_CollisionRayLength, (int)this.GetClickableLayerMask()&o_TestCamera.cullingMask ) )
            {
                InputControl o_Control = o_HitInfo.collider.gameObject.GetComponent<InputControl>();
				
				// we have collided with an input but only return the touch
				// if the input isnt the parent of the input
                if( ( o_Control != null ) && ( o_Control.enabled == true ) )
                {
					ao_TouchCollision.o_CollidedControl = o_Control;
					ao_TouchCollision.o_Camera = o_TestCamera;
					ao_TouchCollision.o_HitInfo = o_HitInfo;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        return false;
    }

	/// <summary>
	/// Collide the touch point.
	/// </summary>
	/// <returns><c>true</c>, if touch point was collided, <c>false</c> otherwise.</returns>
	/// <param name="av2_TouchPosition">Av2_ touch position.</param>
	/// <param name="ao_Camera">Ao_ camera.</param>
	/// <param name="ao_TouchCollision">Ao_ touch collision.</param>
	public bool CollideTouchPoint( Vector2 av2_TouchPosition , Camera ao_Camera, ref sTouchCollision ao_TouchCollision )
	{
		Ray o_Ray = ao_Camera.ScreenPointToRay( av2_TouchPosition );
		
		RaycastHit o_HitInfo = new RaycastHit();
		
		if( Physics.Raycast( o_Ray , out o_HitInfo , mf_CollisionRayLength, (int)this.GetClickableLayerMask()&(int)ao_Camera.cullingMask ) )
		{
			InputControl o_Control = o_HitInfo.collider.gameObject.GetComponent<InputControl>();

			// we have collided with an input but only return the touch
			// if the input isnt the parent of the input
			if ( ( null != o_Control ) && o_Control.enabled )
			{
				ao_TouchCollision.o_HitInfo = o_HitInfo;
				ao_TouchCollision.o_CollidedControl = o_Control;
				ao_TouchCollision.o_Camera = ao_Camera;
				return true;
			}
			else
			{
				return false;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Collides the touch point.
	/// </summary>
	/// <returns><c>true</c>, if touch point was collided, <c>false</c> otherwise.</returns>
	/// <param name="av2_TouchPosition">Av2_ touch position.</param>
	/// <param name="i_LayerMask">I_ layer mask.</param>
	/// <param name="av3_CollisionPoint">Av3_ collision point.</param>
	public static bool CollideTouchPoint( Vector2 av2_TouchPosition , int i_LayerMask , ref Vector3 av3_CollisionPoint )
	{
		Vector3 o_CollisionPoint = new Vector3();
		// Unlike the instance overloads, a hit on one camera without success keeps nothing, and a
		// miss falls through to the next camera.
		for (int i = Camera.allCameras.Length-1 ; i >= 0 ; i-- )
		{
			Camera o_Camera = Camera.allCameras[i];
			if ( CollideTouchPoint( o_Camera, av2_TouchPosition, i_LayerMask , ref o_CollisionPoint) )
			{
				av3_CollisionPoint = o_CollisionPoint;
				return true;
			}
			
		}
		
		return false;
	}
	
	/// <summary>
	/// Collides the touch point.
	/// </summary>
	/// <returns><c>true</c>, if touch point was collided, <c>false</c> otherwise.</returns>
	/// <param name="ao_Camera">Ao_ camera.</param>
	/// <param name="av2_TouchPosition">Av2_ touch position.</param>
	/// <param name="i_LayerMask">I_ layer mask.</param>
	/// <param name="av3_CollisionPosition">Av3_ collision position.</param>
	public static bool CollideTouchPoint ( Camera ao_Camera ,  Vector2 av2_TouchPosition , int i_LayerMask , ref Vector3 av3_CollisionPosition )
	{
		Ray o_Ray = ao_Camera.ScreenPointToRay( av2_TouchPosition );
		
		RaycastHit o_HitInfo = new RaycastHit();
		
		if ( Physics.Raycast( o_Ray, out o_HitInfo , mf_CollisionRayLength , i_LayerMask) )
		{
			av3_CollisionPosition = o_HitInfo.point;
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Collides the touch point.
	/// </summary>
	/// <returns><c>true</c>, if touch point was collided, <c>false</c> otherwise.</returns>
	/// <param name="ao_Camera">Ao_ camera.</param>
	/// <param name="av2_TouchPosition">Av2_ touch position.</param>
	/// <param name="i_LayerMask">I_ layer mask.</param>
	/// <param name="ao_HitInfo">Ao_ hit info.</param>
	public static bool CollideTouchPoint ( Camera ao_Camera ,  Vector2 av2_TouchPosition , int i_LayerMask , ref RaycastHit ao_HitInfo )
	{
		Ray o_Ray = ao_Camera.ScreenPointToRay( av2_TouchPosition );

		if ( Physics.Raycast( o_Ray, out ao_HitInfo , mf_CollisionRayLength , i_LayerMask) )
		{
			return true;
		}
		
		return false;
	}


	/// <summary>
	/// Collides the touch point relative to object.
	/// </summary>
	/// <returns><c>true</c>, if touch point was collided, <c>false</c> otherwise.</returns>
	/// <param name="ao_Camera">Ao_ camera.</param>
	/// <param name="av2_TouchPosition">Av2_ touch position.</param>
	/// <param name="av3_ObjectPosition">Av3_ object position.</param>
	/// <param name="av3_CollisionPoint">Av3_ collision point.</param>
	public static bool CollideTouchPointRelativeToObject( Camera ao_Camera , Vector2 av2_TouchPosition , Vector3 av3_ObjectPosition , ref Vector3 av3_CollisionPoint )
	{
		// Depth is the straight-line distance from camera to object, not depth along the view
		// axis, so off-centre objects map slightly farther away.
		Vector3 av3_ScreenPoint = new Vector3( av2_TouchPosition.x , av2_TouchPosition.y , ( av3_ObjectPosition - ao_Camera.transform.position ).magnitude );
		av3_CollisionPoint = ao_Camera.ScreenToWorldPoint( av3_ScreenPoint );
		return true;
	}

	/// <summary>
	/// Collides the touch point with camera.
	/// </summary>
	/// <returns><c>true</c>, if touch point with camera was collided, <c>false</c> otherwise.</returns>
	/// <param name="ao_Camera">Ao_ camera.</param>
	/// <param name="af_DistanceFromCamera">Af_ distance from camera.</param>
	/// <param name="av2_TouchPosition">Av2_ touch position.</param>
	/// <param name="av3_collisionPoint">Av3_collision point.</param>
	public static bool CollideTouchPointWithCamera( Camera ao_Camera , float af_DistanceFromCamera , Vector2 av2_TouchPosition , ref Vector3 av3_collisionPoint )
	{
		//create a screenpoint
		Vector3 av3_ScreenPoint = new Vector3( av2_TouchPosition.x , av2_TouchPosition.y , af_DistanceFromCamera );
		
		//assign the collision point
		av3_collisionPoint = ao_Camera.ScreenToWorldPoint( av3_ScreenPoint );
		
		// Always true; the point is computed without any raycast.
		return true;
	}
    
    /// <summary>
    /// Assigns the touch.
    /// </summary>
    /// <param name="ao_touchInfo">Ao_touch info.</param>
    /// <param name="ao_Control">Ao_ control.</param>
    /// <param name="ao_camera">Ao_camera.</param>
    public void AssignTouch( TouchInfo ao_touchInfo , InputControl ao_Control , Camera ao_camera )
    {
		//create an assigned touch for this new touch
        sAssignedTouch s_AssignedTouch = new sAssignedTouch( ao_touchInfo , ao_camera );

        //check to see if there are assigned touches to this input already
        if( mto_AssignedTouchMap.ContainsKey( ao_Control ) == false )
        {
			//create a new assigned list as we dont have one yet
            List<sAssignedTouch> o_AssignedTouchList = new List<sAssignedTouch>( ki_AssignmentTouchListInitialSize );
            // Lists are created once per control and kept even when emptied, so entries with empty
            // lists remain until the control is destroyed.
            mto_AssignedTouchMap.Add( ao_Control , o_AssignedTouchList );
        }
		
		//get the assigned touch list
		List<sAssignedTouch> o_TouchAssignmentList = mto_AssignedTouchMap[ao_Control];

		//add the assigned touch to the list
        o_TouchAssignmentList.Add( s_AssignedTouch );
    }

	/// <summary>
	/// Gets the assigned touches.
	/// </summary>
	/// <returns>The assigned touches.</returns>
	/// <param name="ao_InputControl">Ao_ input control.</param>
    public List<sAssignedTouch> GetAssignedTouches( InputControl ao_InputControl )
    {
		List<sAssignedTouch> o_AssignedTouchList;
        // Returns null for a control that never received a touch, not an empty list.
        if(mto_AssignedTouchMap.TryGetValue( ao_InputControl, out o_AssignedTouchList) )
        {
            return o_AssignedTouchList;
        }

        return null;
    }

	/// <summary>
	/// Cleans the invalid touches.
	/// </summary>
    private void CleanInvalidTouches()
    {
        //Clear the list of inputs to remove
        mto_InputControlsToRemove.Clear();

		//loop through all the assigned touches
		foreach( KeyValuePair<InputControl, List<sAssignedTouch>> o_AssignedTouchPair in mto_AssignedTouchMap )
        {
			//check the input control 
			if(  o_AssignedTouchPair.Key == null )
            {
				// the input has been destroyed, we need to remove it
                mto_InputControlsToRemove.Add(o_AssignedTouchPair.Key);
            }
        }

		//remove all the destroyed inputs
		foreach( InputControl o_InputControlToRemove in mto_InputControlsToRemove )
        {
            mto_AssignedTouchMap.Remove( o_InputControlToRemove  );
            // Keys are removed in a second loop because changing a Dictionary while enumerating it
            // throws.
            mto_AssignedTouchToRemoveMap.Remove( o_InputControlToRemove );
        }

        //Clear the list of invalid touches
        mto_TouchesToRemove.Clear();

		//loop through all the touches
		foreach( TouchInfo o_TouchInfo in mto_Touches )
        {
            if( o_TouchInfo.Exists() == false )
            {
				//touch no longer exists need to remove it
                mto_TouchesToRemove.Add( o_TouchInfo );
            }
        }

		//reset all the touch removal lists
        foreach( KeyValuePair<InputControl, List<sAssignedTouch>> o_AssignedTouchPair in mto_AssignedTouchToRemoveMap )
        {
            // Lists are cleared rather than removed so they can be reused next frame.
            o_AssignedTouchPair.Value.Clear();
        }
       
        foreach( TouchInfo o_TouchInfo in mto_TouchesToRemove )
        {
			// go through each of the control assigned touch to see if we have
			// the control touch list
            foreach( KeyValuePair<InputControl,List<sAssignedTouch>> o_AssignedTouchPair in mto_AssignedTouchMap )
            {
				//loop through all the assigned touches that are stored for a control object
                foreach( sAssignedTouch s_AssignedTouch in o_AssignedTouchPair.Value )
                {
                    //Check to see if the touches are the same
                    if ( s_AssignedTouch.GetTouchInfo() == o_TouchInfo )
                    {
                        // we found an input touch that corresponds with a touch that
						// either no longer exists or hasnt been processed
                        // create a map of Input Touch
                        List<sAssignedTouch> o_TouchAssignmentList;

						//Create an assignment list if we dont have one mapped with this input yet
						if ( mto_AssignedTouchToRemoveMap.TryGetValue( o_AssignedTouchPair.Key , out o_TouchAssignmentList ) == false )
                        {
                            o_TouchAssignmentList = new List<sAssignedTouch>( 1 );
                            mto_AssignedTouchToRemoveMap.Add( o_AssignedTouchPair.Key , o_TouchAssignmentList );
                        }

                        o_TouchAssignmentList.Add( s_AssignedTouch );
                    }
                }

				//Remove the Touch from our global list that need to be removed
				mto_Touches.Remove( o_TouchInfo );
			

				// loop through all the touches that need removal and take them out of the assigned touch maps
				foreach( KeyValuePair<InputControl, List<sAssignedTouch>> o_RemovePair in mto_AssignedTouchToRemoveMap )
				{
					foreach( sAssignedTouch s_AssignedTouch in o_RemovePair.Value )
					{
						// Struct equality compares the TouchInfo and camera, so a touch assigned
						// twice to one control with the same camera is removed one entry per
						// match.
						mto_AssignedTouchMap[o_RemovePair.Key].Remove( s_AssignedTouch );
					}
				}
            }

        }
    }

	/// <summary>
	/// Debugs the print touch info.
	/// </summary>
    private void DebugPrintTouchInfo()
    {
        foreach( Touch o_Touch in Input.touches )
        {
            string s_Message = o_Touch.fingerId.ToString() + " " + o_Touch.position.ToString();
            Debug.Log(string.Format("{0}\n", s_Message));

        }
    }


	/// <summary>
	/// Reset this instance.
	/// </summary>
	public void Reset()
	{
		ResetButtons();
		ResetAxis();
		ResetTouchTargets();
	}


	/// <summary>
	/// Disable this instance.
	/// </summary>
	public void Disable()
	{
		mb_Enabled = false;
	}

	public void Enable()
	{
		mb_Enabled = true;
	}
	
	/// <summary>
	/// An assigned touch.
	/// </summary>
	public struct sAssignedTouch
    {
		//touch information to inform of the assigned touch
        private TouchInfo mo_TouchInfo;
		//touch cameras information to inform of the assigned touch
        private Camera mo_Camera;

		/// <summary>
		/// Initializes a new instance of the <see cref="InputController+sAssignedTouch"/> struct.
		/// </summary>
		/// <param name="o_TouchInfo">O_ touch info.</param>
		/// <param name="o_Camera">O_ camera.</param>
        public sAssignedTouch( TouchInfo o_TouchInfo , Camera o_Camera )
        {
            // A struct, so copies compare by value; removal from assignment lists relies on that.
            mo_TouchInfo = o_TouchInfo;
            mo_Camera = o_Camera;
        }

		/// <summary>
		/// Gets the touch info.
		/// </summary>
		/// <returns>The touch info.</returns>
        public TouchInfo GetTouchInfo()
        {
            return mo_TouchInfo;
        }

		/// <summary>
		/// Gets the camera.
		/// </summary>
		/// <returns>The camera.</returns>
        public Camera GetCamera()
        {
            return mo_Camera;
        }
    }

	/// <summary>
	/// S touch collision.
	/// </summary>
    public struct sTouchCollision
    {
		//holds the collided control if any
        public InputControl o_CollidedControl;
		//holds the raycast results
        public RaycastHit o_HitInfo;
        /// <summary>
        /// Set only when a control is hit; on a miss all fields keep their previous or default
        /// values.
        /// </summary>
        public Camera o_Camera;
    }
}
