/*
 * Turns a touch drag on a dfButton into a wheel angle limited to ±maximumAngle, exposed by
 * GetAngle, and spins the button to match. A touch that begins inside the button's rect latches
 * its finger; while held, the frame-to-frame change in angle from screen up is added or subtracted
 * by side. Once released, the angle returns toward 0 at wheelFreeSpeed degrees per second.
 */
using UnityEngine;

public class Steering : MonoBehaviour 
{
	public Texture2D	wheelTexture;
	public float		wheelAngle;
	public float		maximumAngle = 500;
	public float		wheelSize = 256;
	private bool		wheelBeingHeld = false;
	public Vector2		deltaPivot = Vector2.zero;
	public float		wheelFreeSpeed = 200;

	public dfButton wheel;

	private Rect		wheelPosition;
	private Vector2		wheelCenter;
	private float		wheelTempAngle;

	private int touchId = -1;

	// Use this for initialization
	void Start () 
	{

		wheelBeingHeld = false;

		wheelPosition = wheel.GetScreenRect();
		// The rect's y runs downward while touch y runs upward, so the center's y is flipped into
		// touch coordinates.
		wheelCenter = new Vector2(wheelPosition.x + wheelPosition.width * .5f, Screen.height - wheelPosition.y - wheelPosition.height * .5f);
		wheelAngle	= 0;
	}

	public float GetAngle()
	{
		return wheelAngle;
	}

	// Update is called once per frame
	void Update () 
	{

		if(!wheel.IsEnabled)
			return;

		if(wheelBeingHeld)
		{
            Vector2 pos = Vector2.zero;
			foreach(Touch touch in Input.touches)
			{

				if(touch.fingerId == touchId)
				{
					pos = touch.position;

					if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					{
						wheelBeingHeld = false;
					}
				}
			}

			// Vector2.Angle is unsigned (0 to 180), so the side test below supplies the turn
			// direction.
			float newAngle = Vector2.Angle(Vector2.up, pos - wheelCenter);

			// No flicky jicky
			if(Vector2.Distance(pos, wheelCenter) > 20)
			{
				if(pos.x > wheelCenter.x)
				{
					// Example: a touch right of center moving from 30 to 40 degrees lowers
					// wheelAngle by 10.
					wheelAngle -= (newAngle - wheelTempAngle);
				}
				else
				{
					wheelAngle += (newAngle - wheelTempAngle);
				}
			}

			// Some boundaries
			if(wheelAngle > maximumAngle)		wheelAngle = maximumAngle;
			else if(wheelAngle < -maximumAngle)	wheelAngle = -maximumAngle;

			// Stored even inside the 20-pixel dead area, so the next delta starts from here.
			wheelTempAngle = newAngle;

		}
		else
		{
			// si hay un toque..
			foreach(Touch touch in Input.touches)
			{
				if(touch.phase == TouchPhase.Began)
				{
				// y donde pasa el dedo esta dentro del volante
					if(wheelPosition.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y)))
					{
						wheelBeingHeld = true;
                    // y calcula el angulo
						wheelTempAngle = Vector2.Angle(Vector2.up, touch.position - wheelCenter);
						touchId = touch.fingerId;
					}
				}
			}
			if(!Mathf.Approximately(0,wheelAngle))
			{
				float step = wheelFreeSpeed * Time.deltaTime;
				// Example: speed 200 and deltaTime 0.02 give a step of 4; an angle of 3 snaps to 0
				// and returns, skipping the button rotation that frame.
				if(Mathf.Abs(step) > Mathf.Abs(wheelAngle))
				{
					wheelAngle = 0;
					return;
				}
				if(wheelAngle > 0)
				{
					wheelAngle -= step;
				}
				else
				{
					wheelAngle += step;
				}
			}
		}

		wheel.transform.eulerAngles = new Vector3(0,0,wheelAngle);
	}
}
