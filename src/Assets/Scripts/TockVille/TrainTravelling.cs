/*
 * Moves the train along its own x axis at speed units per second until StopTrain halts it for
 * good.
 */
using UnityEngine;

public class TrainTravelling : MonoBehaviour
{
    public float speed;
    private bool travelling = true;

    void Update()
    {
        if (travelling)
        {
            transform.Translate(Vector3.right * speed * Time.deltaTime);
        }
    }

    public void StopTrain()
    {
        travelling = false;
    }
}
