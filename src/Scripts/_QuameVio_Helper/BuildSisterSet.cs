/*
 * On Awake, passes the inspector-set amalie flag to SisterSet.SetSister.
 */
using UnityEngine;

public class BuildSisterSet : MonoBehaviour
{
    public bool amalie;
    
    void Awake() {
        SisterSet.SetSister(amalie);    
    }
}
