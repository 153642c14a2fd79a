/*
 * Sets an absolute rotation of real time multiplied by speed, in degrees about upAxis, ignoring
 * timeScale.
 */
using UnityEngine;

public class SimpleRot : MonoBehaviour
{
    public float speed;
    public Vector3 upAxis;

    void Update()
    {
        transform.rotation = Quaternion.AngleAxis(Time.realtimeSinceStartup * speed, upAxis);
    }
}
