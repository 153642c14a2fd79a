/*
 * Serializable record of a transform's local position, Euler rotation and scale. It can be applied
 * back to a transform, converted between a transform's local and world space, blended and rotated.
 * Rotation is stored as Euler angles; Qtn turns it into a quaternion for the math.
 */
using UnityEngine;

[System.Serializable]
public struct PosRotScl
{
    public Vector3 pos;
    public Vector3 rot;
    public Vector3 scl;

    public PosRotScl(Vector3 pos, Vector3 rot, Vector3 scl)
    {
        this.pos = pos;
        this.rot = rot;
        this.scl = scl;
    }


    public PosRotScl(Transform transform)
    {
        this.pos = transform.localPosition;
        this.rot = transform.localEulerAngles;
        this.scl = transform.localScale;
    }


    public Quaternion Qtn
    {
        get { return Quaternion.Euler(rot); }
    }


    public void SetTransform(Transform transform)
    {
        transform.localPosition = pos;
        transform.localEulerAngles = rot;
        transform.localScale = scl;
    }


    public PosRotScl ToWorld(Transform transform)
    {
        // Position goes through TransformPoint, so the transform's position, rotation and scale
        // all apply. The rotation is combined with the world rotation and scl is left unchanged.
        return new PosRotScl(transform.TransformPoint(pos), (transform.rotation * Qtn).eulerAngles, scl);
    }


    public PosRotScl ToLocal(Transform transform)
    {
        // Inverse of ToWorld for the same transform: position through InverseTransformPoint,
        // rotation through the inverse world rotation, scale unchanged.
        return new PosRotScl(transform.InverseTransformPoint(pos), (Quaternion.Inverse(transform.rotation) * Qtn).eulerAngles, scl);
    }


    public static PosRotScl Lerp(PosRotScl a, PosRotScl b, float lerp)
    {
        // Rotation uses a quaternion Slerp rather than blending each Euler axis. Blending 350 and
        // 10 degrees about one axis therefore passes through 0, not 180.
        return new PosRotScl(Vector3.Lerp(a.pos, b.pos, lerp), Quaternion.Slerp(a.Qtn, b.Qtn, lerp).eulerAngles, Vector3.Lerp(a.scl, b.scl, lerp));
    }

    public PosRotScl Rotate(Quaternion addRot)
    {
        // addRot is on the left, so it is applied after the stored rotation.
        return new PosRotScl(pos, (addRot * Quaternion.Euler(rot)).eulerAngles, scl);
    }

}
