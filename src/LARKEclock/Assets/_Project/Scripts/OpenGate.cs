/*
 * On Open, activates gateSound and, for two seconds, turns this object toward targetOpen's
 * rotation at speed times 10 degrees per second without overshooting.
 */
using System.Collections;
using UnityEngine;

public class OpenGate : MonoBehaviour
{
    public Transform targetOpen;
    
    public GameObject gateSound;

    public float speed;

    bool isOpening;

    bool isClosed = true;
    Vector3 mouseDownPosition;

    void Start()
    {
        isClosed = true;
    }

    void Update()
    {
        if (isOpening)
        {
            Quaternion current = transform.rotation;
            float step = speed * Time.deltaTime;

            // For example, speed 9 turns at most 90 degrees a second, so up to 180 degrees within
            // the two-second window.
            transform.rotation = Quaternion.RotateTowards(current, targetOpen.rotation, step * 10);
        }


    }

    public void Open()
    {
        StartCoroutine(RotateOpenPlease());
    }


    IEnumerator RotateOpenPlease()
    {       
        isOpening = true;
        gateSound.SetActive(true);

        yield return new WaitForSeconds(2);       

        isOpening = false;
        isClosed = false;

    }
}
