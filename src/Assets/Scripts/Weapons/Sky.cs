/*
 * Spins this transform about world Y at 0.2 degrees per second, so a full turn takes 1800 seconds
 * at any frame rate.
 */
using UnityEngine;

public class Sky : MonoBehaviour {

    private void Update() {
        this.transform.eulerAngles += Vector3.up * Time.deltaTime * .2f;
    }
}
