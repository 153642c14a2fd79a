/*
 * When Rotate is called, swings this object from 0 to -60 degrees of local yaw over about two
 * seconds, disabling coll first so it cannot be tapped again.
 */
using UnityEngine;
using System.Collections;

public class OpenFence : MonoBehaviour
{  
      
    public Collider coll;
    

    public void Rotate()
    {
       StartCoroutine(RotateOpen());
    }

    IEnumerator RotateOpen()
    {
        coll.enabled = false;
        float time = 0;
        while (time < 1)
        {
            time += Time.deltaTime * 0.5f;
            transform.localRotation = Quaternion.Euler(0, Mathf.SmoothStep(0, -60, time), 0);
            yield return null;
        }

    }
}
