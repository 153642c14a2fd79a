/*
 * Each frame, publishes the sine and cosine of the clock's minute angle times 0.05 as the global
 * shader floats GearSin and GearCos.
 */
using UnityEngine;

public class Gears : MonoBehaviour {
    public Clock clock;
    
    static readonly int GearSin = Shader.PropertyToID("GearSin");
    static readonly int GearCos = Shader.PropertyToID("GearCos");

    void LateUpdate() {
        Shader.SetGlobalFloat(GearSin, Mathf.Sin(clock.MinuteAngle * 0.05f));
        Shader.SetGlobalFloat(GearCos, Mathf.Cos(clock.MinuteAngle * 0.05f));
    }
}
