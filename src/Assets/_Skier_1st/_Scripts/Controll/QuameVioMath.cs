/*
 * Extension helpers for vectors, floats and colours. They give the signed angle between two
 * vectors about one axis, compare floats approximately, replace a colour's alpha and convert
 * pixels to millimetres.
 */
using UnityEngine;

public static class QuameVioMath
{
    public static float GetZAngle(this Vector2 fromVector, Vector2 toVector)
    {
        Quaternion rotation = Quaternion.FromToRotation(fromVector, toVector);
        float f = rotation.eulerAngles.z;
        // eulerAngles are in [0, 360). Values up to 180 are kept and larger ones become negative,
        // then the result is negated. For example, 90 gives -90 and 270 gives 90.
        return -(f <= 180 ? f : (360 - f) * -1);
    }

    public static float GetXAngle(this Vector3 fromVector, Vector3 toVector)
    {
        Quaternion rotation = Quaternion.FromToRotation(fromVector, toVector);
        float f = rotation.eulerAngles.x;
        return -(f <= 180 ? f : (360 - f) * -1);
    }

    public static float GetYAngle(this Vector3 fromVector, Vector3 toVector)
    {
        // Both vectors are flattened onto the horizontal plane first, so only the heading around
        // world up counts.
        Quaternion rotation = Quaternion.FromToRotation(Vector3.ProjectOnPlane(fromVector, Vector3.up), Vector3.ProjectOnPlane(toVector, Vector3.up));
        float f = rotation.eulerAngles.y;
        return -(f <= 180 ? f : (360 - f) * -1);
    }

    public static float GetZAngle(this Vector3 fromVector, Vector3 toVector)
    {
        Quaternion rotation = Quaternion.FromToRotation(fromVector, toVector);
        float f = rotation.eulerAngles.z;
        return -(f <= 180 ? f : (360 - f) * -1);
    }

    public static bool SameAs(this float value, float otherFloat)
    {
        return Mathf.Approximately(value, otherFloat);
    }

    public static Color A(this Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

    public static float PixelToMillimeter(this float value)
    {
        // Uses the scale factor stored in Controll.PixelPerMillimeter.
        return value / Controll.PixelPerMillimeter;
    }
}
