/*
 * Sizes this object once at start from the screen's pixel dimensions.
 */
using UnityEngine;

public class FloorFacingTowardsCamera : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        transform.localScale = new Vector3(Screen.width * (0.307f*2), Screen.height * 0.614f * 0.85f, 0.01f);
    }
}
