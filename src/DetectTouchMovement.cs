using UnityEngine;

/// <summary>
/// Each LateUpdate reads a two-finger gesture. It rolls the object about its z axis by the turn and
/// moves it along world forward by the pinch change.
/// </summary>
public class DetectTouchMovement : MonoBehaviour {

    // Distance in reals from one side of the screen to the other (where a 1.0 would mean doubling the scale)
    private const float pinchTurnRatio = Mathf.PI / 2;
 	// Magnitude in radians that a turn must be before the script recognizes it. 
    // (small values make the script highly sensitive. High values make it more difficult to rotate.
	private const float minTurnAngle = 0f;
    
    // Distance in reals from one side of the screen to the other (where a 1.0 would mean doubling the scale)
    private const float pinchRatio = 1f; 
    // Magnitude that a pinch must make before the script recognizes it. (small values make the script highly sensitive. High values make it more difficult to pinch.)
    private const float minPinchDistance = 0f; 
    
    // In world units. How much forward and backward we pan the camera.
    private const float panRatio = 1f; 
    
	// When pinching, this is the magnitude that the pinch has to travel before the script recognizes it. 
    // (small values make the script highly sensitive. High values make it more difficult to pinch.)
	private const float minPanDistance = 0f; 
    
    // This is how much the angle changed in this most recent frame.
    public static float turnAngleDelta;
    // This is how much the object has turned total, in radians
    public static float turnAngle;
    // This is how much pinch has changed since last update
    public static float pinchDistanceDelta;
    // This is the distance in reals between the fingers
    public static float pinchDistance;

    
    void LateUpdate()
    {
        float pinchAmount = 0;
        Quaternion desiredRotation = transform.rotation;
        Calculate();
        // The pinch change is in screen pixels and is used directly as world units. Fingers
        // spreading 30 px in a frame move the object 30 units forward.
        if (Mathf.Abs(pinchDistanceDelta) > 0)
        {
            pinchAmount = pinchDistanceDelta;
        }
        
        // If the turn amount variable registers a value, start turning the object based on how much the user's fingers are changing from the origin. 
        if(Mathf.Abs(turnAngleDelta) > 0)
        {
            Vector3 rotationDeg = Vector3.zero;
            rotationDeg.z = -turnAngleDelta;
            desiredRotation *= Quaternion.Euler(rotationDeg);
        }
        
        transform.rotation = desiredRotation;
        transform.position += Vector3.forward * pinchAmount; 

    }

    // This script looks at the delta from user's fingers compared to the origin point to determine how much the object should rotate and how much the distance between the fingers change
    public static void Calculate()
	{
		// Here we`re setting the initial values to zero in case the user has just let go or just placed their fingers down (so we don`t get weird rotation results)
		pinchDistance = pinchDistanceDelta = 0;
        // The statics are reset on every call, so they only ever describe the current frame. With
        // fewer or more than two touches they stay 0.
        turnAngle = turnAngleDelta = 0;

        // If two fingers are down, start the timer to decute the change from the origin from. 
		if(Input.touchCount == 2)
		{
			// We`re getting the position of both of the users fingers here
			Touch t1 = Input.touches[0];
			Touch t2 = Input.touches[1];

			// At least one of the user`s fingers is moving, so we can update the script, otherwise no movement has taken place and we can save resources
			if(t1.phase == TouchPhase.Moved || t2.phase == TouchPhase.Moved)
			{	
				// Figuring out the finger distance delta here
				pinchDistance = Vector2.Distance(t1.position, t2.position);
				// The previous positions are rebuilt from deltaPosition, so no state is kept
				// between frames.
				float prevDistance = Vector2.Distance(t1.position - t1.deltaPosition, t2.position - t2.deltaPosition);
                
                pinchDistanceDelta = pinchDistance - prevDistance;
                
				// The threshold is 0, so only an exact zero change is dropped.
				if(Mathf.Abs(pinchDistanceDelta) > minPinchDistance)
				{
                    pinchDistanceDelta *= pinchRatio;
                }
				else
				{
					pinchDistance = pinchDistanceDelta = 0;
				}

				// Figuring out the turn angle delta here
				turnAngle = Angle(t1.position, t2.position);
				float prevAngle = Angle(t1.position - t1.deltaPosition, t2.position - t2.deltaPosition);
				// DeltaAngle gives the shortest signed difference in degrees, e.g. 350 → 10 is
				// +20, not -340. The ratio below then scales it by about 1.571.
				turnAngleDelta = Mathf.DeltaAngle(prevAngle, turnAngle);
				
				// If it`s greater than the minimum threshold of rotation
				if(Mathf.Abs(turnAngleDelta) > minTurnAngle)
				{
					// We`re multiplying it by the given distance ratio, which we multiply by 90 degrees
                    turnAngleDelta *= pinchTurnRatio;
                }
				else
				{
					// Otherwise, we reset the angle values to 0 (so we don`t get unwanted changes).
					turnAngle = turnAngleDelta = 0;
				}
            }
		}
	}
    
	private static float Angle(Vector2 pos1, Vector2 pos2) {
		// Getting the diff. vector between finger1 and finger2, then using it to figure out the angle of rotation
		// There are other ways to calculate the angle, but surprisingly, I don`t encounter as much of the ambiguous rotation results doing it. 
		// If you`d like to experiment with other methods, use this website as reference: http://www.euclideanspace.com/maths/algebra/vectors/angleBetween/
		Vector2 from = pos2 - pos1;
		Vector2 to = new Vector2(1, 0);
 
		// Vector2.Angle only returns 0–180. The cross-product sign picks the side, giving 0–360
		// counter-clockwise from +x: finger two directly above gives 90, directly below gives 270.
		float result = Vector2.Angle(from, to);
		Vector3 cross = Vector3.Cross(from, to);
 
		if (cross.z > 0) {
			result = 360f - result;
		}
 
		return result;
	}
}
