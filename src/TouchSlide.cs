using UnityEngine;

// handle a slider on the screen that moves up/down or left/right and maps to the passed in GameObject's vector3 * factor
public class TouchSlide : MonoBehaviour
{
	public enum SlideXMapping { x=0, y=1, z=2 }
	public enum SlideYMapping { x=0, y=1, z=2 }
	
	public SlideXMapping  slideXMapping;					// map horizontal touch to this axis
	public SlideYMapping  slideYMapping = SlideYMapping.z;	// map vertical touch to this axis
	
	private Vector3 lastMousePosition = new Vector3(-1,-1,-1);
	private Vector3 lastTouchPosition = new Vector3(-1,-1,-1);

	public Vector3 min = new Vector3(-10.0f, -10.0f,-100.0f);
	public Vector3 max = new Vector3(10.0f,10.0f, 100.0f);
	public float slideRate = 60.0f;
	public bool showDebug = false;

	private Vector3 lastDeltaPosition = Vector3.zero;
	private Vector3 maxDelta = Vector3.zero;
	private float xAccumulator;
	
	/// <summary>
	/// Drags pan this transform along the mapped axes. Deltas are normalised by screen width,
	/// inverted, then multiplied by slideRate.
	/// </summary>
	void FixedUpdate()
	{
		// handle touches or mouse (on mobile) single touches only
		if (Input.touchCount == 1)
		{
			Touch touch = Input.GetTouch(0);
			
			if (touch.phase == TouchPhase.Began)
			{
				// store the last touch position
				lastTouchPosition = touch.position;
			}
			else if (touch.phase == TouchPhase.Moved)
			{
				Vector3 deltaPosition = (Vector3)touch.position - lastTouchPosition;
				xAccumulator += deltaPosition.x;
				lastTouchPosition = touch.position;
				// Divided by screen width, so a full-width swipe moves slideRate units whatever
				// the resolution.
				UpdatePosition((-1.0f) * deltaPosition / Screen.width);
			}
		}
		else if(Input.GetMouseButton(0))
		{
			// The -1 sentinel marks the first frame of a mouse press, so no jump is applied from a
			// stale position.
			if( lastMousePosition.x != -1 )
			{
				UpdatePosition( ((-1.0f) * (Input.mousePosition - lastMousePosition) ) / Screen.width );
				xAccumulator += (Input.mousePosition - lastMousePosition).x;
			}
			
			lastMousePosition = Input.mousePosition;
		}
		else
		{
			// reset
			lastMousePosition = new Vector3(-1,-1,-1);
		}
	}
	
	private void UpdatePosition(Vector3 deltaPosition)
	{
		// no-op
		if( deltaPosition.magnitude == 0 )
		{
			return;
		}
		
		lastDeltaPosition = deltaPosition * 100;		// for debug
		
		// stop any automatic movement
		if(GetComponent<MoveTo>())
		{
			GetComponent<MoveTo>().enabled = false;
		}
		
		// update position
		Vector3 pos = transform.position;
		// Only the x and z mappings are handled. Any other enum choice leaves that axis unmoved.
		if(slideXMapping == SlideXMapping.x)
		{
			pos.x += deltaPosition.x * slideRate;
			pos.x = Mathf.Clamp(pos.x, min.x, max.x);
		}

		if(slideYMapping == SlideYMapping.z)
		{
			pos.z += deltaPosition.y * slideRate;
			pos.z = Mathf.Clamp(pos.z, min.z, max.z);
		}
			
		transform.position = pos;
	}

	void OnGUI()
	{
		if(showDebug)
		{
			// record max delta
			if( lastDeltaPosition.magnitude > maxDelta.magnitude )
			{
				maxDelta = lastDeltaPosition;
			}

			string text = "Last delta %: " + lastDeltaPosition;
			text += "\nMax delta %: " + maxDelta;
			text += "\nScreen width: " + Screen.width + " - xAccumulator: " + xAccumulator;
			text += "\nxAccum %: " + (xAccumulator/Screen.width * 100);
			GUI.contentColor = Color.black;
			GUI.Label(new Rect(2, 2, 500, 500), text);
			GUI.contentColor = Color.white;
			GUI.Label(new Rect(0, 0, 500, 500), text);
		}
	}
}
