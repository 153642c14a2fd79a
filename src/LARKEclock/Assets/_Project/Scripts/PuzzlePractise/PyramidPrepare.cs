/*
 * On Awake, if MachineListener.OpenedUp is set, puts this object in its solved pose: x at -90 and
 * z at solvedAngle.
 */
using UnityEngine;

public class PyramidPrepare : MonoBehaviour
{

    public float solvedAngle;
        
    void Awake()
    {
        if (MachineListener.OpenedUp)
        {
            transform.localEulerAngles = new Vector3(-90, 0, solvedAngle);
        }
    }
    
}
