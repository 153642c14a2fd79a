/*
 * Turns off the colliders on six assigned objects for 0.4 seconds when NoMoreLight is called, then
 * turns them all back on. Each object must carry a Collider.
 */
using System.Collections;
using UnityEngine;

public class DisableLightColliders : MonoBehaviour 
{

    public GameObject light1;
    public GameObject light2;
    public GameObject light3;
    public GameObject light4;
    public GameObject light5;
    public GameObject light6;

	public void NoMoreLight()
    {
        StartCoroutine(LightUnavailable());
    }

    /// <summary>
    /// Calling NoMoreLight again during the pause starts a second coroutine. The colliders come
    /// back on when the earliest running coroutine finishes its wait.
    /// </summary>
    private IEnumerator LightUnavailable()
    {
        light1.GetComponent<Collider>().enabled = false;
        light2.GetComponent<Collider>().enabled = false;
        light3.GetComponent<Collider>().enabled = false;
        light4.GetComponent<Collider>().enabled = false;
        light5.GetComponent<Collider>().enabled = false;
        light6.GetComponent<Collider>().enabled = false;
        yield return new WaitForSeconds(0.4f);
        light1.GetComponent<Collider>().enabled = true;
        light2.GetComponent<Collider>().enabled = true;
        light3.GetComponent<Collider>().enabled = true;
        light4.GetComponent<Collider>().enabled = true;
        light5.GetComponent<Collider>().enabled = true;
        light6.GetComponent<Collider>().enabled = true;
    }
}
