/*
 * Destroys its own GameObject half a second after Start.
 */
using UnityEngine;
using System.Collections;

public class DestroyMe : MonoBehaviour 
{

    void Start()
    {
        StartCoroutine(DestroyMePlease());
    }

    private IEnumerator DestroyMePlease()
    {
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }
}
