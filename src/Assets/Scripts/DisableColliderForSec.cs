/*
 * When NoMoreLight is called, turns this object's Collider off for 0.4 seconds and then back on,
 * using a coroutine.
 */
using System.Collections;
using UnityEngine;

public class DisableColliderForSec : MonoBehaviour {


    public void NoMoreLight()
    {
        StartCoroutine(LightUnavailable());
    }

    private IEnumerator LightUnavailable()
    {
        gameObject.GetComponent<Collider>().enabled = false;
        yield return new WaitForSeconds(0.4f);
        gameObject.GetComponent<Collider>().enabled = true;
    }
}
