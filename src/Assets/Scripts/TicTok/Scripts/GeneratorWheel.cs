/*
 * Spins an object about Z at a speed that eases toward a goal set by SetSpeed as a fraction of
 * maxSpeed. While the generator runs the goal is pinned to full speed, and enabling during a run
 * starts the wheel at full speed with no spin-up.
 */
using UnityEngine;

public class GeneratorWheel : MonoBehaviour
{
    private float speed;
    private float speedGoal;

    public float maxAdjust;
    public float adjustSpeed;
    public float maxSpeed;

    private float angle;

    void OnEnable()
    {
        if (Generator.IsRunning)
        {
            speedGoal = speed = maxSpeed;
        }
    }

    public void SetSpeed(float amount)
    {
        if (Generator.IsRunning)
        {
            amount = 1;
        }

        speedGoal = maxSpeed * amount;
    }

    void Update()
    {
        float diff = speedGoal - speed;
        // Acceleration is the gap times adjustSpeed, with the gap capped at maxAdjust. Large
        // changes therefore ramp at a constant rate, and small ones settle gradually.
        float amounts = Mathf.Min(maxAdjust, Mathf.Abs(diff));
        float signs = Mathf.Sign(diff);

        speed += amounts * signs * Time.deltaTime * adjustSpeed;

        angle += speed * Time.deltaTime;

        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }
}
