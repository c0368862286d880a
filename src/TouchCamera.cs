/*
 * Drives an orthographic camera from touch input: one finger pans, and two fingers pan, rotate
 * around the view axis and zoom together. oldTouchPositions holds last frame's touches, and a null
 * second slot marks a one-finger gesture. Whenever the finger count changes, that frame only
 * records positions, so the next frame has a baseline and the camera does not jump.
 */
using UnityEngine;

public class TouchCamera : MonoBehaviour
{
	private Vector2?[] oldTouchPositions = new Vector2?[2];
	private Vector2 oldTouchVector;
	private float oldTouchDistance;
	
	private void Update()
	{
		if(Input.touchCount == 0)
		{
			oldTouchPositions[0] = null;
			oldTouchPositions[1] = null;
		}
		//translation
		else if(Input.touchCount == 1)
		{
			// Starts a fresh one-finger baseline when there was none or the previous frame had two
			// fingers, as happens when one of two fingers lifts.
			if (oldTouchPositions[0] == null || oldTouchPositions[1] != null)
			{
				oldTouchPositions[0] = Input.GetTouch(0).position;
				oldTouchPositions[1] = null;
				return;
			}
			else
			{
				Vector2 newTouchPosition = Input.GetTouch(0).position;

				// Converts the pixel drag to world units: orthographicSize*2 is the view height,
				// so dividing by pixelHeight gives units per pixel; size 5 on a 1000-pixel-high
				// screen moves 0.01 units per pixel.
				transform.position += transform.TransformDirection((Vector3)((oldTouchPositions[0] - newTouchPosition) * GetComponent<Camera>().orthographicSize * 2 / GetComponent<Camera>().pixelHeight));

				oldTouchPositions[0] = newTouchPosition;
			}
		}
		
		else
		{
			if (oldTouchPositions[1] == null)
			{
				oldTouchPositions[0] = Input.GetTouch(0).position;
				oldTouchPositions[1] = Input.GetTouch(1).position;
				oldTouchVector = (Vector2)(oldTouchPositions[0] - oldTouchPositions[1]);
				oldTouchDistance = oldTouchVector.magnitude;
			
				return;
			}
			
			Vector2[] newTouchPositions = {
									Input.GetTouch(0).position,
										Input.GetTouch(1).position
			};
			Vector2 newTouchVector = newTouchPositions[0] - newTouchPositions[1];
			float newTouchDistance = newTouchVector.magnitude;

			
			// Pans by the old finger midpoint's offset from the screen centre; after the rotation
			// and zoom, the step below subtracts the new midpoint's offset, so the point between
			// the fingers stays under them.
			transform.position += transform.TransformDirection((Vector3)((oldTouchPositions[0] + oldTouchPositions[1] 
			                                                              - new Vector2(GetComponent<Camera>().pixelWidth, GetComponent<Camera>().pixelHeight)) * GetComponent<Camera>().orthographicSize / GetComponent<Camera>().pixelHeight));
			
			// The cross term divided by both lengths is the sine of the angle from the old to the
			// new finger vector; Clamp keeps rounding from pushing Asin out of its domain.
			transform.localRotation *= Quaternion.Euler(new Vector3(0, 0, Mathf.Asin(Mathf.Clamp((oldTouchVector.y * newTouchVector.x - oldTouchVector.x * newTouchVector.y)/oldTouchDistance/newTouchDistance, -1, 1)) / Mathf.Deg2Rad));

			// Scales the view by old over new finger distance, so fingers spreading from 100 to
			// 200 pixels apart halve the size and zoom in.
			GetComponent<Camera>().orthographicSize *= oldTouchDistance / newTouchDistance;

			transform.position -= transform.TransformDirection((Vector3)((newTouchPositions[0] + newTouchPositions[1] - new Vector2(GetComponent<Camera>().pixelWidth, GetComponent<Camera>().pixelHeight)) * GetComponent<Camera>().orthographicSize / GetComponent<Camera>().pixelHeight));
			
			oldTouchPositions[0] = newTouchPositions[0];
			oldTouchPositions[1] = newTouchPositions[1];
			oldTouchVector = newTouchVector;
			oldTouchDistance = newTouchDistance;
		}
	}
}
