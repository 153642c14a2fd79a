/*
 * Each frame, pins the first joint of this object's spline to pointA. The joint is rotated and
 * scaled so the spline's original start-to-end span follows the pointA-to-pointB vector.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class LizzardFirstPath : MonoBehaviour {
    public Transform  pointA;
    public Transform  pointB;
    private Spline spline;

    private Quaternion defaultRot;
    private Vector3    defaultScale;

    private Vector3    pointDir;
    
    private void OnEnable() {
        spline = GetComponent<Spline>();

        // defaultScale is still zero only before the first capture, so the original span and
        // first-joint pose are recorded once and kept across re-enables.
        if (defaultScale != Vector3.zero) return;

        pointDir     = (spline.joints[spline.joints.Length-1].position - spline.joints[0].position).Z();
        defaultRot   = spline.joints[0].rotation;
        defaultScale = spline.joints[0].localScale;
    }

    private void Update() {
        Vector3 dir = (pointB.position - pointA.position).Z();
        
        Quaternion rot   = Quaternion.FromToRotation(pointDir.normalized, dir.normalized);
        // Ratio of the current span to the original one: points 4 apart with an original span of 2
        // scale the first joint by 2.
        float      scale = dir.magnitude / pointDir.magnitude;

        spline.joints[0].position   = pointA.position;
        spline.joints[0].rotation   = rot * defaultRot;
        spline.joints[0].localScale = defaultScale * scale;
        spline.CalculateLength();
        spline.UpdateSpline();
    }
}
