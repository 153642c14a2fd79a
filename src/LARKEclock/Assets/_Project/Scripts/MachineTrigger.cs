using UnityEngine;

public class MachineTrigger : MonoBehaviour {

    public MachineListener machineListener;

    void OnTriggerEnter(Collider object1)
    {
        machineListener.AddInt();
    }

    void OnTriggerExit(Collider object1)
    {
        machineListener.RemoveInt();
    }
}
