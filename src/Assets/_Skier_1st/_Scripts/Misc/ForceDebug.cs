/*
 * Each frame, writes WindAndForce.CurrentForce (4 decimals) and ClockAngle (2 decimals), on two
 * lines, into this object's UI Text.
 */
using UnityEngine;

public class ForceDebug : MonoBehaviour
{
    
    void Update()
    {
        GetComponent<UnityEngine.UI.Text>().text = WindAndForce.CurrentForce.ToString("F4") + "\n" + WindAndForce.ClockAngle.ToString("F2");
    }

}
