/*
 * Spins this object about its local y axis at 10 degrees per second.
 */
using UnityEngine;

public class RotateMeteorEmitter : MonoBehaviour
{
    void Update()
    {
        transform.localEulerAngles += Vector3.up * (10.0f * Time.deltaTime);
    }
}
