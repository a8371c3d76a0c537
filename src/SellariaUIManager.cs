/*
 * Converts between Unity screen pixels and NGUI virtual coordinates and hit-tests mouse and touch
 * input against widget colliders. Awake caches the UIRoot's manual height as the virtual height,
 * and the virtual width follows from the aspect ratio. GetUIPostion climbs a widget's parents to
 * place it in that space, and IsSpecificInputOnButton checks converted points against collider
 * bounds.
 */
using System.Collections.Generic;
using UnityEngine;
using Game;
using Object = UnityEngine.Object;

public class SellariaUIManager : ManagerSingleton<SellariaUIManager>
{	
	[SerializeField]
	UIRoot _uiRoot;
	
	public float NGUIScreenWidth
	{
		get 
		{ 
			// With a manual height of 720 on a 1920x1080 screen this gives 720 * 1.7778 = 1280.
			return NGUIScreenHeight * ((float)Screen.width / Screen.height);
		}
		private set {}
	}
	
	public float NGUIScreenHeight
	{ 
		get; 
		private set;
	}
	
	public UICamera NGUICamera;
	
	protected override void Awake() 
	{
		base.Awake();

		// Get the UIRoot dimensions and cache them
		NGUIScreenHeight = _uiRoot.manualHeight;

		// Retrieve the NGUI camera
		NGUICamera = _uiRoot.GetComponentInChildren<UICamera>();

		// Initialize QualityManager
		QualityManager.InitializeQuality();
	}
	
	public Vector2 UnityToNGUIPoint(Vector3 pos) {
		return UnityToNGUIPoint(new Vector2(pos.x, pos.y));
	}

	public Vector2 UnityToNGUIPoint(Vector2 pos) {
		Vector2 result = Vector2.zero;
		// Scales pixels into virtual units and moves the origin to the screen centre; on a
		// 1280x720 virtual screen at 1920x1080, pixel (960, 540) becomes (0, 0).
		result.x = pos.x * NGUIScreenWidth / Screen.width - NGUIScreenWidth / 2f;
		result.y = pos.y * NGUIScreenHeight / Screen.height - NGUIScreenHeight /2f;
		return result;
	}
	
	public Vector2 NGUIToUnityPoint(Vector3 pos) {
		return NGUIToUnityPoint(new Vector2(pos.x, pos.y));
	}

	public Vector2 NGUIToUnityPoint(Vector2 pos) {
		Vector2 result = Vector2.zero;
		// Inverse of UnityToNGUIPoint: adds half the virtual size back, then rescales to pixels.
		result.x = (pos.x + NGUIScreenWidth/2) * Screen.width / NGUIScreenWidth;
		result.y = (pos.y + NGUIScreenHeight/2) * Screen.height / NGUIScreenHeight;
		return result;
	}
   
    /// <summary>
    /// Returns the first touch that lands on the widget, or simply the first touch when widget is
    /// null, and falls back to the mouse position when no touch qualifies.
    /// </summary>
    public Vector2 GetNGUICoordinateFromInput(GameObject widget = null)
    {
        Vector2 mousePos = ManagerSingleton<SellariaUIManager>.Instance.UnityToNGUIPoint(Input.mousePosition);
        Collider widgetCol = widget == null ? null : widget.collider;
        Transform widgetTrans = widget == null ? null : widget.transform;

        //Touch
        foreach (var touch in Input.touches)
        {
            Vector2 touchPos = ManagerSingleton<SellariaUIManager>.Instance.UnityToNGUIPoint(touch.position);

            //when widget is assigned and satisfied the condition
            if (widget == null || IsSpecificInputOnButton(widgetCol, widgetTrans, touchPos))
            {
                return touchPos;
            }
        }

        return mousePos;
    }

	// Returns localized font list
	public LocalizedFontList LocalizedFonts { get; set; }

	// Update all fonts on UILabels into localized versions
	public void UpdateFonts() {
		Utilities.CallOnChildren<UILabel>(transform, UpdateFont);
	}

	// Updates a single UILabel
	private void UpdateFont(UILabel label) {
		if (LocalizedFonts != null) {
			// No label changes while no localized font list is assigned.
			label.ambigiousFont = LocalizedFonts.Get(label.ambigiousFont);
		}
	}

	public Vector3 GetUIPostion(Transform widget)
	{
		Vector3 p = Vector3.zero;

		// Sums local positions while climbing and scales the running sum by each transform's
		// scale; the loop stops only on reaching the UIRoot.
		while (widget != this._uiRoot.transform)
		{
			p += widget.localPosition;
			p.Scale(widget.localScale);
			widget = widget.parent;
		}

		return p;
	}

	public Vector3 GetOffsetUntilRoot(Transform widget)
	{
		Vector3 offsetPosition = Vector3.zero;

		// Starting at the parent leaves out the widget's own position and scale.
		widget = widget.parent;
		while (widget != this._uiRoot.transform)
		{
			offsetPosition += widget.localPosition;
			offsetPosition.Scale(widget.localScale);
			widget = widget.parent;
		}

		return offsetPosition;
	}

	public bool IsInputOnButton(GameObject widget)
	{
		// Inactive widgets never count as hit; otherwise the mouse and every touch are tested, and
		// one hit is enough.
		if (!widget.activeSelf)
			return false;

		List<Vector2> inputs = new List<Vector2>();
		bool pointsCollide = false;
		
		// Mouse
		inputs.Add(ManagerSingleton<SellariaUIManager>.Instance.UnityToNGUIPoint(Input.mousePosition));
		
		// Touch
		foreach (var touch in Input.touches)
		{
			inputs.Add(ManagerSingleton<SellariaUIManager>.Instance.UnityToNGUIPoint(touch.position));
		}
		
		Collider widgetCol = widget.collider;
		Transform widgetTrans = widget.transform;
		
		// Check collisions
		foreach (var input in inputs)
		{
			pointsCollide |= IsSpecificInputOnButton(widgetCol, widgetTrans, input);
		}
		
		return pointsCollide;
	}
	
	private bool IsSpecificInputOnButton(Collider widgetCollider, Transform widgetTransform, Vector2 input)
	{
		Vector3 pos = ManagerSingleton<SellariaUIManager>.Instance.GetUIPostion(widgetTransform);
		
		// Always initialize to centre of button (handles size 0 colliders)
		Vector3 min = pos;
		Vector3 max = pos;
		
		// Adjust for boxcollider
		if (widgetCollider is BoxCollider)
		{	
			min += ((BoxCollider)widgetCollider).center - ((BoxCollider)widgetCollider).size / 2;
			max += ((BoxCollider)widgetCollider).center + ((BoxCollider)widgetCollider).size / 2;
			
			if (input.x > min.x && input.y > min.y &&
			    input.x < max.x && input.y < max.y)
			{
				return true;
			}
		}
		// Adjust for sphere collider (e.g toggle button checkbox)
		else if (widgetCollider is SphereCollider)
		{
			float radius = ((SphereCollider)widgetCollider).radius;
			Vector3 offset = new Vector3(radius, radius, radius);
			
			min -= offset;
			max += offset;
			
			if (input.x > min.x && input.y > min.y &&
			    input.x < max.x && input.y < max.y)
			{
				return true;
			}
		}	
		
		// Reached for other collider types or a point outside the bounds; comparisons are strict,
		// so a point exactly on an edge misses.
		return false;
	}
}
