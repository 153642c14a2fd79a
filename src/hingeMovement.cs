/*
 * Pushes the Rigidbody with torque about its forward axis at start and enables gravity.
 */
using UnityEngine;

public class hingeMovement : MonoBehaviour {
    
    public float forceAmount = 100f;
	
	void Start() {
        GetComponent<Rigidbody>().AddTorque(transform.forward * forceAmount, ForceMode.Acceleration);
        GetComponent<Rigidbody>().useGravity = true;

    }
	
	void Update() {
        Rigidbody r = GetComponent<Rigidbody>();
        // Reapplies the push on any frame whose vertical velocity is exactly zero.
        if (r.velocity.y == 0)
        {
            GetComponent<Rigidbody>().AddTorque(transform.forward * forceAmount, ForceMode.Acceleration);
        }
    }
}
