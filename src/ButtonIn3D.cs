using UnityEngine;

/// <summary>
/// Use this script for a detection zone for input
/// It uses physics collider to detect input inside 2D area and reports back within 3D. 
/// </summary>
public class ButtonIn3D : MonoBehaviour {
	/// <summary>
	/// When true, Update moves this object to follow the finger or mouse while IsHeld reports true.
	/// </summary>
	public bool isDragable = false;
	/// <summary>
	/// Shared by all instances so that, with isOneAtATimeDrag set, only one button can be dragged
	/// at a time; it is cleared when that button stops being held.
	/// </summary>
	static ButtonIn3D buttonBeingDragged;
	public Camera inputCamera;
	public bool isOneAtATimeDrag = true;
	public string keyMappingName = string.Empty;
	//A TapButton receives only one TapHeld, even if held for multiple frames
	// * Reset it when finger released
	// * save current index for multi-touch support
	private bool wasHeld = false;
	/// <summary>
	/// World-space offset from the object's position to the point where the press first landed, so
	/// dragging keeps that grip point under the finger.
	/// </summary>
	private Vector3 holdOffset;
	private Vector3 holdPosition;
	/// <summary>
	/// Index of the touch that grabbed this button; only that touch keeps it held across frames.
	/// </summary>
	private int wasHeldIndex = -1;
	
	//If no input Camera is specified, us the main camera
	void Start () {
		if (inputCamera == null)
		{
			inputCamera = Camera.main;
		}
	}
	
	//Returns whether the screen point is within a collider's 2D space, assuming the collider face the inputCamera
	public bool IsScreenPointInColliderXY (Collider test, Vector3 screenPoint)
	{
		//Adjust the pont to 3D world space
		screenPoint.z = transform.position.z - inputCamera.transform.position.z;
		// The depth given to ScreenToWorldPoint is the camera-to-object distance along z, so the
		// resulting point lies in the object's z plane.
		Vector3 worldPoint = inputCamera.ScreenToWorldPoint(screenPoint);
		
		//Return whether WorldPoint is inside collider's 2D bounds
		return IsWorldPointInColliderXY (test, worldPoint);
	}
	
	
	//Returns whether the world point is within a collider's 2D space, assuming the collider face the inputCamera
	public static bool IsWorldPointInColliderXY (Collider test, Vector3 worldPoint)
	{
		//Return false if out of x bounds
		if (worldPoint.x < test.bounds.min.x)
			return false;
		if (worldPoint.y < test.bounds.min.y)
			return false;
		if (worldPoint.x > test.bounds.max.x)
			return false;
		if (worldPoint.y > test.bounds.max.y)
			return false;
		
		// Only x and y are tested, so a point at any depth passes if it falls inside the
		// collider's bounds as seen face-on.
		return true;
	}
	
	//Returns whether a test point is within the bounds of a collider's
	public static bool IsInside (Collider test, Vector3 point)
	{
		Vector3 center = test.bounds.center;
		Vector3 direction = center - point;
		Ray ray = new Ray(point, direction);
		RaycastHit hit;
		// A ray from the point toward the bounds centre hits the collider surface only if the
		// point starts outside it, so no hit within that distance means inside.
		bool isInside = !test.Raycast(ray, out hit, direction.magnitude);
		
		return isInside;
	}
	
	
	void Update () {
		//If no input Camera is specified, us the main camera
		if (inputCamera == null)
		{
			inputCamera = Camera.main;
		}
		
		UpdateDragPosition ();
	}
	
	public void PinToInput ()
	{
		// Zeroing velocity and turning gravity off stops physics from pulling the object away from
		// the finger in the same frame.
		if (rigidbody)
		{
			if (!rigidbody.isKinematic)
				rigidbody.velocity = Vector3.zero;
			rigidbody.useGravity = false;
		}
		Vector3 fingerPosition = Input.mousePosition;
		if (Input.touchCount > 0)
		{
			Touch t = Input.GetTouch (0);
			fingerPosition = t.position;
		}
		// The depth is the camera-to-object distance along z, as in IsScreenPointInColliderXY; z is
		// overwritten with the object's own z afterwards.
		fingerPosition.z = transform.position.z - inputCamera.transform.position.z;
		fingerPosition = inputCamera.ScreenToWorldPoint (fingerPosition);
		fingerPosition.z = transform.position.z;
		holdOffset = Vector3.zero;
		// A zero offset puts the object's centre directly on the finger instead of keeping a grip
		// point.
		holdPosition = transform.position = fingerPosition;
		wasHeld = true;
	}
	
	
	/// <summary>
	/// Returns true once per press: the first IsHeld sets wasHeld, so later frames of the same hold
	/// return false until release resets it.
	/// </summary>
	public bool IsTapped ()
	{
		//holding the button counts as tapping
		if (!wasHeld  &&  IsHeld ())
		{
			return true;
		}
		else if (!IsHeld ())
		{
			wasHeld = false;
		}
		
		//default
		return false;
	}
	
	//Shared by the Is*() functions so that buttons handle input consistently
	public bool IsHeld ()
	{
		//Make sure the button is enabled
		Color c = Color.white;
		// A fully transparent material counts as a disabled button and ignores input.
		if (renderer  &&  renderer.material.HasProperty ( "_Color" ))
		{
			c = renderer.material.color;
		}
		else if (renderer  &&  renderer.material.HasProperty ( "_TintColor" ))
		{
			c = renderer.material.GetColor ("_TintColor");
		}
		
		if (renderer  &&  c.a == 0)
		{
			wasHeld = false;
			return false;
		}
		
		// While the external tap flag is set, every button reports not held and drops its hold
		// state.
		if (Button.externalTapHeld)
		{
			wasHeld = false;
			return false;
		}
		
		
		//Touch support
		{
			//Multi finger: loop through the touches, check each one
			for (int index = 0; index < Input.touchCount; index ++)
			{
				//Move it to where the finger first went down for super sensitive version
				if (IsScreenPointInColliderXY (collider, Input.GetTouch (index).position) &&  !wasHeld)
				{
					holdOffset = Input.GetTouch (index).position;
					holdOffset.z = transform.position.z - inputCamera.transform.position.z;
					holdOffset = inputCamera.ScreenToWorldPoint(holdOffset);
					holdOffset -= transform.position;
					holdOffset.z = 0;
					wasHeld = true;
					wasHeldIndex = index;
				}
				
				//Push on it for as long as we want
				if (index == wasHeldIndex  &&  wasHeld)
				{
					holdPosition = Input.GetTouch (index).position;
					holdPosition.z = transform.position.z - inputCamera.transform.position.z;
					holdPosition = inputCamera.ScreenToWorldPoint(holdPosition);
					holdPosition.z = transform.position.z;
					// Returns on the first matching touch, so later touches and the mouse are not
					// checked this frame.
					return true;
				}
			}
			
			//Mouse support
			if (Input.GetMouseButton (0))
			{
				//Move it to wehre the finger first went down for super sensitive version
				if (IsScreenPointInColliderXY (collider, Input.mousePosition) &&  !wasHeld)
				{
					holdOffset = Input.mousePosition;
					holdOffset.z = transform.position.z - inputCamera.transform.position.z;
					holdOffset = inputCamera.ScreenToWorldPoint(holdOffset);
					holdOffset -= transform.position;
					holdOffset.z = 0;
					wasHeld = true;
				}

				
				//Push on it for as long as we want
				if (wasHeld)
				{
					holdPosition = Input.mousePosition;
					holdPosition.z = transform.position.z - inputCamera.transform.position.z;
					holdPosition = inputCamera.ScreenToWorldPoint(holdPosition);
					holdPosition.z = transform.position.z;
					return true;
				}
			}
		}
		
		//Mapped button input
		if (keyMappingName != string.Empty  &&  Input.GetButton (keyMappingName))
		{
			// A mapped key counts as held but leaves holdPosition unchanged, so dragging by key
			// does not move the object.
			wasHeld = true;
			return true;
		}
		
		//Default
		wasHeld = false;
		return false;
	}
	
	void UpdateDragPosition()
	{
		bool wasDragged = false;
		if (isDragable)
		{
			if (IsHeld ())
			{
				// Another button already owns the drag, so this one keeps still even though it is
				// held.
				if (isOneAtATimeDrag  &&  buttonBeingDragged != this  &&  buttonBeingDragged != null)
				{
					//don't let another button move this while we're dragging one
				}
				else
				{
					//Record which button is being dragged
					if (isOneAtATimeDrag)
					{
						buttonBeingDragged = this;
					}
					
					//Default the rigidbody motion
					if (rigidbody)
					{
						if (!rigidbody.isKinematic)
							rigidbody.velocity = Vector3.zero;
						rigidbody.useGravity = false;
					}
					
					//Drag
					transform.position = holdPosition - holdOffset;
					wasDragged = true;
				}
			}
			else if (buttonBeingDragged == this)
			{
				buttonBeingDragged = null;
			}
		}
		
		//Default the rigidbody gavity if we did not apply external forces
		if (!wasDragged  &&  rigidbody)
		{
			// Gravity comes back on every frame the object is not being dragged, undoing what
			// PinToInput and dragging turned off.
			rigidbody.useGravity = true;
		}
	}
}
