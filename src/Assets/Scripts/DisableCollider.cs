/*
 * Turns off this object's Collider when VanishIntoTheNight is called.
 */
using UnityEngine;

public class DisableCollider : MonoBehaviour
{
    public void VanishIntoTheNight()
    {
        GetComponent<Collider>().enabled = false;
    }
}
