/*
 * Spins this object around its x axis each frame, at daySpeed degrees per second while the
 * reported x angle is below 180 and at nightSpeed otherwise.
 */
using UnityEngine;

public class LightPhase : MonoBehaviour
{
    public float daySpeed = 1f;
    public float nightSpeed = 10f;

    void Update()
    {
        if(transform.rotation.eulerAngles.x < 180f)
            transform.Rotate(daySpeed * Time.deltaTime, 0,0);
        else
            transform.Rotate(nightSpeed * Time.deltaTime, 0, 0);
    }
}
