/*
 * Moves this object back and forth along the spline. PingPong bounces time between 0 and 1 and
 * SmoothStep slows it at both ends, so a speed of 0.5 makes each pass take 2 seconds.
 */
using UnityEngine;

public class SplineAnimPoint : MonoBehaviour
{
    public Spline spline;
    public float    speed;

    float             offset;
    float             time;
    
    void LateUpdate()
    {
        time += Time.deltaTime * speed;
        offset = Mathf.SmoothStep(0, 1, Mathf.PingPong(time, 1));
        var placement = spline.GetPlacement(offset);

        transform.position = placement.pos;
        transform.rotation = Quaternion.Euler(0, 0, placement.rot.eulerAngles.z + 90);
    }
}
