/*
 * Each collider entering this trigger calls machineListener.AddInt, and each one leaving calls
 * RemoveInt.
 */
using UnityEngine;

public class MachineTrigger : MonoBehaviour {

    public MachineListener machineListener;

    void OnTriggerEnter(Collider other)
    {
        machineListener.AddInt();
    }

    void OnTriggerExit(Collider other)
    {
        machineListener.RemoveInt();
    }
}
