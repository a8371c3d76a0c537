/*
 * Base behaviour for the game's objects. It caches the transform in Awake and guards Unity update
 * callbacks with the pause state. Its transform helpers reject NaN input with a warning. Unity
 * collision and trigger messages are forwarded to public virtual Handle methods, and
 * OnApplicationQuit sets mb_IsQuitting for subclasses to test during teardown.
 */
using UnityEngine;
using GameFramework;

public class Sellaria_GameObject : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, and every transform helper goes through it, so none of them may run before
    /// Awake.
    /// </summary>
    protected Transform __transform = null;
	[SerializeField] public  bool        mb_Debug = false;

    protected Transform Transform
    {
        get { return __transform; }
        private set { __transform = value; }
    }
    /// <summary>
    /// Subclasses that override Awake must call base.Awake before touching Transform.
    /// </summary>
    protected virtual void Awake()
    {
        Transform = gameObject.transform;
        return;
    }
    protected virtual void Start()
    {
        return;
    }
    protected virtual void OnDestroy()
    {
        return;
    }
    /// <summary>
    /// Only the pause check lives here. Overrides call base and then repeat the check, because
    /// returning here cannot stop them.
    /// </summary>
    protected virtual void Update()
    {
		if(GameFlowManager.IsPaused() == true)
		{
			return;
		}
    }
	
	protected virtual void FixedUpdate()
    {
		if(GameFlowManager.IsPaused() == true)
		{
			return;
		}
    }
	
	protected virtual void LateUpdate()
    {
		if(GameFlowManager.IsPaused() == true)
		{
			return;
		}
    }
	
    public virtual void Destroy()
    {
        // Resolves to UnityEngine.Object.Destroy, which removes the whole GameObject at the end of
        // the frame, not just this component.
        Destroy(gameObject);
    }
	
	public virtual void Sellaria_Reset()
    {
    }
	
	// TRANSFORM
	public Transform		GetTransform()                 { return Transform; }
	/// <summary>
	/// Copies world position, world rotation and local scale through the NaN-checked setters.
	/// </summary>
	public void	SetTransform(Transform ao_Transform)
	{
		SetPosition    (ao_Transform.position);
		SetRotation    (ao_Transform.rotation);
		SetScale       (ao_Transform.localScale);
	}
	
	// TRANSFORM
	public Vector3       GetTransform_Forward()   { return Transform.forward;    }
	public Quaternion    GetTransform_Rotation()  { return Transform.rotation;   }
	public Vector3       GetTransform_Up()        { return Transform.up;         }
	public Vector3       GetTransform_Right()     { return Transform.right;      }
	public Vector3       GetTransform_Scale()     { return Transform.localScale; }
	public void SetScale      (Vector3 av3_Scale) { Transform.localScale = av3_Scale; }
	
	// POSITION
	public Vector3  GetPosition()   { return Transform.position; }
	public Vector2  GetXZPosition() { return VectorTools.Vector3ToXZVector2(Transform.position); }
	public void SetPosition(Vector3 av3_Position)
	{
        // A NaN in any component skips the move and logs a warning instead.
        if ((float.IsNaN(av3_Position.x)) || (float.IsNaN(av3_Position.y)) || (float.IsNaN(av3_Position.z)))
        {
            Debug.LogWarning("Invalid SetPosition = " + av3_Position);
            return;
        }
		Transform.position = av3_Position;
	}
	public void	SetPosition_XZ(Vector3 av3_Position)
	{
		// Keeps the current height: at y 2, passing (5, 0, 7) moves the object to (5, 2, 7).
		av3_Position.y = Transform.position.y;
		SetPosition(av3_Position);
	}	
	public void	SetPosition_XZ(Vector2 av2_Position)
	{
		Vector3 av3_Position = VectorTools.XZVector2ToVector3(av2_Position);
		av3_Position.y = Transform.position.y;
		SetPosition(av3_Position);
	}
	
	// ORIENTATION
	// Forward
	public void FaceTarget (Sellaria_GameObject o_Target)
	{
		if(o_Target == null)
		{
			Debug.LogWarning("Object does not exist");
			return;
		}
		FaceTarget(o_Target.GetPosition());
	}
	public void FaceTarget (Vector3 av3_Target)
	{
        if ((float.IsNaN(av3_Target.x)) || (float.IsNaN(av3_Target.y)) || (float.IsNaN(av3_Target.z)))
        {
            Debug.LogWarning("Invalid FaceTarget = " + av3_Target);
            return;
        }
		
		// Replaces only the x and z of the current forward with the direction to the target and
		// keeps its y, so any upward or downward tilt is kept. Example: with forward (0, 0, 1) and
		// a target 3 units to the right at the same spot along z, forward becomes (3, 0, 0).
		Vector3 v3_DirectionToTarget = av3_Target - GetPosition();
		Vector3 v3_Forward = Transform.forward;
		v3_Forward.x = v3_DirectionToTarget.x;
		v3_Forward.z = v3_DirectionToTarget.z;
		Transform.forward = v3_Forward;
	}
    
    public void UpFaceTarget(Vector3 av3_Target)
    {
        // Same approach as FaceTarget, applied to the up axis: the target direction's x and z are
        // combined with the current up's y.
        Vector3 v3_DirectionToTarget = av3_Target - GetPosition();
        Vector3 v3_Up = Transform.up;
        v3_Up.x = v3_DirectionToTarget.x;
        v3_Up.z = v3_DirectionToTarget.z;
        Transform.up = v3_Up;
    }
    
    public void FaceDirection (Vector3 av3_Direction)
    {
        if ((float.IsNaN(av3_Direction.x)) || (float.IsNaN(av3_Direction.y)) || (float.IsNaN(av3_Direction.z)))
        {
            Debug.LogWarning("Invalid FaceDirection = " + av3_Direction);
            return;
        }
        Transform.forward = av3_Direction;
    }
	
	public void TurnTowardTarget(Vector3 av3_Target, Vector3 av3_RotationAxis, float af_Degrees)
	{
		Transform.forward = VectorTools.TurnToward(Transform.forward, av3_Target - GetPosition(), av3_RotationAxis, af_Degrees);
	}
	
	public void TurnTowardDirection (Vector3 av3_Direction, Vector3 av3_RotationAxis, float af_Degrees)
	{
		Transform.forward = VectorTools.TurnToward(Transform.forward, av3_Direction, av3_RotationAxis, af_Degrees);
	}


    // UP
    public void SetTransform_Up(Vector3 av3_Direction)
    {
        // Normalizes first, so any non-zero length gives the same orientation.
        Transform.up = av3_Direction.normalized;
    }
	
	public virtual void FaceDirection_XZ(Vector3 av3_Direction)
    {
        if ((float.IsNaN(av3_Direction.x)) || (float.IsNaN(av3_Direction.y)) || (float.IsNaN(av3_Direction.z)))
        {
            Debug.LogWarning("Invalid FaceDirection_XZ = " + av3_Direction);
            return;
        }		
        // Flattening onto the XZ plane keeps the object upright.
        av3_Direction.y = 0.0f;
        // Skips directions shorter than 0.01 after flattening, so a nearly vertical input such as
        // (0.005, 3, 0.005) leaves the facing unchanged.
        if (av3_Direction.sqrMagnitude > (0.0001f))
        {
			FaceDirection(av3_Direction);
        }
    }
	
	public void SetRotation(float f_Degrees)
	{
		// Sets a pure yaw about world up, dropping any pitch or roll.
		Transform.rotation = Quaternion.AngleAxis(f_Degrees, Vector3.up);
	}
	
	public void SetRotation(Quaternion ao_Orientation)
    {
        if ((float.IsNaN(ao_Orientation.w)) || (float.IsNaN(ao_Orientation.x)) || (float.IsNaN(ao_Orientation.y)) || (float.IsNaN(ao_Orientation.z)))
        {
            Debug.LogWarning("Invalid SetRotation = " + ao_Orientation);
            return;
        }
		Transform.rotation = ao_Orientation;
	}
	
	public float GetOrientation()
	{
		// Returns the y component of the rotation quaternion as it is, not an angle; a pure
		// 90-degree yaw gives about 0.707.
		return Transform.rotation.y;
	}
	
	public Quaternion GetRotation()
	{
		return Transform.rotation;
	}
	public virtual void SetActive(bool ab_active)
    {
        gameObject.SetActive(ab_active);
    }
	
    // COLLISIONS
    protected virtual void OnCollisionEnter (Collision collision)
    {
		// Unity messages are forwarded to the public virtual handlers, which subclasses override
		// and other objects may also call directly.
		HandleOnCollisionEnter(collision);
    }
	
	protected virtual void OnCollisionExit (Collision collision)
    {
		HandleOnCollisionExit(collision);
	}
	
	protected virtual void OnCollisionStay (Collision collision)
    {
		HandleOnCollisionStay(collision);
	}
	
	public virtual void HandleOnCollisionEnter(Collision collision)
    {
	}
	public virtual void HandleOnCollisionExit(Collision collision)
    {
	}
	public virtual void HandleOnCollisionStay(Collision collision)
    {
	}
	
	protected virtual void OnTriggerEnter (Collider other)
    {
		HandleOnTriggerEnter(other);
    }
	
	protected virtual void OnTriggerExit (Collider other)
    {
		HandleOnTriggerExit(other);
	}
	
	protected virtual void OnTriggerStay (Collider other)
    {
		HandleOnTriggerStay(other);
	}
	
	public virtual void HandleOnTriggerEnter (Collider other)
    {
	}
	public virtual void HandleOnTriggerExit (Collider other)
    {
	}
	public virtual void HandleOnTriggerStay (Collider other)
    {
	}
	
	public void GameObjectDebug(string asz_debugString)
	{
		// Logs only when mb_Debug is set on this object.
		if(mb_Debug == true)
		{
			Debug.Log(string.Format("{0}\n", asz_debugString));
		}
	}

    protected void OutputString(string asz_String)
    {
        Debug.Log(string.Format("{0}\n", asz_String));
    }
    
    // Useful to shut down warning on destroy console
    // http://answers.unity3d.com/questions/474334/destroy-all-active-gameobject-on-application-quit.html
    protected bool mb_IsQuitting = false;
    /// <summary>
    /// Set when Unity sends the quit message; nothing here clears it.
    /// </summary>
    private void OnApplicationQuit() { mb_IsQuitting = true; }
}
