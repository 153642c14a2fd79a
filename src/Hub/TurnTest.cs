/*
 * Rocks the object's yaw back and forth by up to amount degrees around the angle it had when
 * enabled, at a rate set by speed.
 */
using UnityEngine;

public class TurnTest : MonoBehaviour
{
    public float amount;
    public float speed;
    float time;

    float startAngle;

    void OnEnable()
    {
        startAngle = transform.localEulerAngles.y;
    }

    void Update()
    {
        time += Time.deltaTime * speed;
        transform.rotation = Quaternion.Euler(0, startAngle + Mathf.Sin(time) * amount, 0);
    }
}
