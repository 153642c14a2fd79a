/*
 * Base for curves through joint transforms. It rebuilds a BezierCurve from the joints' world
 * positions whenever the last joint has moved, and lets other scripts sample a position and
 * direction at a fraction of the curve. hasToUpdate marks those rebuild frames, and SplineText and
 * SplineMesh read it in LateUpdate to skip geometry work otherwise. It also runs in edit mode, and
 * subclasses add setup in Enable.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public abstract class Spline : MonoBehaviour
{

    public Transform[]   joints;
    public float length;
    [HideInInspector] public bool      hasToUpdate;
    readonly List<Vector2>        points = new List<Vector2>(200);
    readonly BezierCurve          curve = new BezierCurve();
    Vector3                       checkPoint;
    
    void OnEnable()
    {
        Update();
        CalculateLength();
        // Set after the first rebuild so the next Update treats the end joint as moved and raises
        // hasToUpdate for LateUpdate users.
        checkPoint = Vector3.up * float.MaxValue;
        Enable();
    }

    protected abstract void Enable();

    void Update()
    {
        if (joints.Length == 0)
        {
            return;
        }

        Vector3 endJoint = joints[joints.Length - 1].position;

        hasToUpdate = endJoint != checkPoint;
        checkPoint  = endJoint;

        if (hasToUpdate)
        {
            UpdateSpline();
        }
    }

    /// <summary>
    /// Sum of the straight distances between consecutive joints, not the curve's length. SplineText
    /// reads it in Start.
    /// </summary>
    public void CalculateLength()
    {
        length = 0;
        for (var i = 0; i < joints.Length - 1; i++)
        {
            length += Vector3.Distance(joints[i].position, joints[i + 1].position);
        }
    }

    public void UpdateSpline()
    {
        if (joints.Length == 0)
        {
            return;
        }

        points.Clear();
        for (int i = 0; i < joints.Length; i++)
        {
            points.Add(joints[i].transform.position);
        }

        curve.Create(points);
    }

    void OnDrawGizmos()
    {
        if (points.Count == 0)
        {
            return;
        }

        Gizmos.color = COLOR.orange.coral;

        //Draw Line
        for (int i = 0; i < 200 - 1; i++)
        {
            var start = curve.Get_AnimPos(i * 0.005f * curve.totalLength).Z(transform.position.z);
            var next  = curve.Get_AnimPos((i+1) * 0.005f * curve.totalLength).Z(transform.position.z);
            Gizmos.DrawLine(start, next);
        }
    }

    public Placement GetPlacement(float lerp)
    {
        // Capped below 1 so the sample 0.00001 further still lies on the curve. The step between
        // the two samples gives the direction, and rot turns +X onto it.
        lerp = Mathf.Clamp(lerp, 0, 0.99998f);
        var pos = curve.Get_AnimPos(lerp * curve.totalLength).Z( transform.position.z);
        var nex = curve.Get_AnimPos((lerp + 0.00001f) * curve.totalLength).Z(transform.position.z);

        var dir = (nex - pos).normalized;
        var rot = Quaternion.FromToRotation(Vector3.right, dir);
        
        return new Placement(pos, rot);
    }
}
