//
// The script controls an object shown in the GUI, for example a Joystick.
// The object is then shown on a touch device and can be controlled by the user.
//
// This script is attached to the GUI object that shall control the joystick.
//
// As the GUI object is moving with the finger/mouse, the script should be attached to a GUI object which
// is not visible - ie. textureless and with the color alpha set to zero. The object
// can be moved around by changing the pixelInset of the GUITexture.

using UnityEngine;

using Boundary = Joystick.Boundary;

/// <summary>
/// HitTest and pixelInset on this texture drive both input detection and the stick's drawn
/// position.
/// </summary>
[RequireComponent(typeof(GUITexture))]
public class Joystick : MonoBehaviour
{
	static private bool enumeratedJoysticks = false; // static = class var
	
	private bool touchPad = false;
								
	private Rect touchZone = new Rect();

	private Vector2 deadZone = Vector2.zero;
	private bool normalize = false;
    private Vector2 position;
	private int tapCount;
	
	private int lastFingerId = -1;
	private float tapTimeWindow = 0f;
	private Vector2 fingerDownPos;
	private float fingerDownTime;
	
	private GUITexture gui;
	private Rect defaultRect;
	private Boundary guiBoundary = new Boundary();
	private Vector2 guiTouchOffset = new Vector2();
	private Vector2 guiCenter = new Vector2();
	public Touch lasttouch;
	private float maxLength = 50;
	
	public Vector2 JoystickNormals = new Vector2();
	
	private float NormalsSmooth = 0.1f;

	// This class is a helper class for the Joystick for tracking where it is bound
	public class Boundary
	{
        public Vector2 min = Vector2.zero;
		public Vector2 max = Vector2.zero;
	}
	
	void Start()
	{
		gui = GetComponent<GUITexture>();

		// Cache the default rect for reseting
		defaultRect = gui.pixelInset;

		// The transform position is in screen fractions; it is folded into the pixel inset, e.g. x
		// 0.1 on a 1280-wide screen adds 128 px, then zeroed so the inset alone places the
		// texture.
		defaultRect.x += transform.position.x * Screen.width;
		defaultRect.y += transform.position.y * Screen.height;
		
		transform.position = new Vector3(0, 0, transform.position.z);

		// Half the size, subtracted from finger positions so the finger lands at the texture's
		// centre.
		guiTouchOffset.x = defaultRect.width  * 0.5f;   
		guiTouchOffset.y = defaultRect.height * 0.5f;
		
		// Cache the center of the GUI, since it doesn't change
		guiCenter.x = defaultRect.x + guiTouchOffset.x;
		guiCenter.y = defaultRect.y + guiTouchOffset.y;
		
		guiBoundary.min.x = defaultRect.x - guiTouchOffset.x;
		guiBoundary.max.x = defaultRect.x + guiTouchOffset.x;
		guiBoundary.min.y = defaultRect.y - guiTouchOffset.y;
		guiBoundary.max.y = defaultRect.y + guiTouchOffset.y;
	}
	
	void Disable()
	{
		gameObject.SetActive(false);
		enumeratedJoysticks = false;
	}
	
	void ResetJoystick()
	{
		// Release the finger control and set the joystick back to the default position
		gui.pixelInset = defaultRect;
		lastFingerId = -1;
		position = Vector2.zero;
		// Normals ease to zero instead of snapping: each reset removes 10% of what is left, so the
		// output decays over several frames while released.
		JoystickNormals = new Vector2(Mathf.Lerp (JoystickNormals.x, 0, NormalsSmooth), Mathf.Lerp (JoystickNormals.y, 0, NormalsSmooth));
	}
	
	bool IsFingerDown()
	{
		return (lastFingerId != -1);
	}
	
	/// <summary>
	/// A new latch within 0.3 s of the previous tap window counts as another tap.
	/// </summary>
	const float tapTimeDelta = 0.3f;	// Time allowed between taps
	
	void LatchedFinger( int fingerId )
	{
		// If another joystick has latched this finger, then we must release it
		if (lastFingerId == fingerId)
			ResetJoystick();
	}
	
	void Update()
	{
		
		if (!enumeratedJoysticks)
		{
			enumeratedJoysticks = true;
		}
		
		int count ;
		// Off Android, mouse button 0 stands in for a single touch.
		if (Application.platform == RuntimePlatform.Android)	// Cache touch count
			count = Input.touchCount;
		else
		{
			count = Input.GetMouseButton(0) ? 1 : 0;
		}
		
		// Adjust the tap time window while it still available
		if (tapTimeWindow > 0)
			tapTimeWindow -= Time.deltaTime;
		else
			tapCount = 0;
		
		// With no touch, or no finger latched, the reset runs every frame, which is what decays the
		// normals.
		if (count == 0)
			ResetJoystick();
		else
		{
			if (!IsFingerDown())
				ResetJoystick();
			for(int i = 0; i < count; i++)
			{
				Vector2 joystickPosition;
				int fingerId;
				Vector2 fingerPosition;
				int fingertapCount;
				TouchPhase phase;
				
				if (Application.platform != RuntimePlatform.Android)
				{
					joystickPosition = (Vector2) Input.mousePosition - guiTouchOffset;
					// The mouse always reports finger id 1 and no tap count.
					fingerId = 1;
					fingerPosition = Input.mousePosition;  
					fingertapCount = 0;
					phase = new TouchPhase();
				}
				else
				{
					Touch touch = Input.GetTouch(i);
					lasttouch = touch;
					
					joystickPosition = touch.position - guiTouchOffset;
					fingerId = touch.fingerId;
					fingerPosition = touch.position;
					fingertapCount = touch.tapCount;
					phase = touch.phase;
				}

				if (gui.HitTest(fingerPosition))
				{
					// Touching the texture latches that finger; a different finger over the
					// texture takes the latch over.
					if (lastFingerId == -1 || lastFingerId != fingerId)
					{
						lastFingerId = fingerId;

						// Handle the tapping
						if (tapTimeWindow > 0)
							tapCount++;
						else
						{
							tapCount = 1;
							tapTimeWindow = tapTimeDelta;
						}
					}
				}

				// Only the latched finger moves the stick; other touches are ignored.
				if (lastFingerId == fingerId)
				{
					// On Android the system tap count wins when it is higher.
					if (Application.platform == RuntimePlatform.Android &&
						    fingertapCount > tapCount)
						tapCount = fingertapCount;
					
					// joystickPosition is the inset origin that centres the texture on the finger;
					// GetRadius keeps it within maxLength of the rest origin.
					Vector2 diff = GetRadius(joystickPosition);
					
					gui.pixelInset = new Rect(diff.x, diff.y, gui.pixelInset.width, gui.pixelInset.height);

					JoystickNormals = GetJoystickNormals(diff);

					if (Application.platform != RuntimePlatform.Android)
					{
						if (!Input.GetMouseButton(0))
						{
							ResetJoystick();
							Debug.Log("Joystick Reset.");
						}
					}
					else
					{
						if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
						{
							ResetJoystick();
							Debug.Log("Joystick Reset.");
						}
					}
				}
			}
		}
		
		// Per-axis dead zone: smaller magnitudes become zero; with normalize on, the rest is
		// rescaled, e.g. dead zone 0.2 maps 0.6 to 0.5.
		float absoluteX = Mathf.Abs(position.x);
		if (absoluteX < deadZone.x)
			position.x = 0;
		else if (normalize)
			position.x = Mathf.Sign(position.x) * (absoluteX - deadZone.x) / (1 - deadZone.x);
		
		float absoluteY = Mathf.Abs(position.y);
		if (absoluteY < deadZone.y)
			position.y = 0;
		else if (normalize)
			position.y = Mathf.Sign(position.y) * (absoluteY - deadZone.y) / (1 - deadZone.y);
		
	}
	
	/// <summary>
	/// Offset from the rest origin divided by maxLength; since GetRadius caps the distance, each
	/// component stays within -1 to 1, e.g. 25 px right gives x 0.5.
	/// </summary>
	private Vector2 GetJoystickNormals (Vector2 joystickPosition) 
	{
		// Define a new Vector
		Vector2 _normals = new Vector2();
		
		// This is used to set the center as 0.0
		Vector2 adjustedPosition = new Vector2 (defaultRect.x,defaultRect.y);
		
		// If there is any difference between the GUI element and the center...
		if (Vector2.Distance (joystickPosition, adjustedPosition) > 0){
			_normals = new Vector2 (joystickPosition.x - adjustedPosition.x , joystickPosition.y - adjustedPosition.y);
			return new Vector2 (_normals.x / maxLength, _normals.y / maxLength);
		}
		return _normals;
	}
	
	private Vector2 GetRadius (Vector2 joystickPosition)
	{
		// Define a new Vector
		Vector2 radius = joystickPosition;
		
		// This is used to set the center as 0.0
		Vector2 adjustedPosition = new Vector2 (defaultRect.x,defaultRect.y);
		
		// Past maxLength the point is pulled back onto that circle, keeping its direction, e.g.
		// 100 px right becomes 50 px right.
		if (Vector2.Distance (adjustedPosition, joystickPosition) > maxLength) {
			radius = joystickPosition - adjustedPosition;
			radius.Normalize();
			return radius * maxLength + adjustedPosition;
		}
		
		return radius;
	}
}
