/*
 * Extension helpers that return modified copies of colours and vectors, plus an angle normaliser.
 */
using UnityEngine;

public static class Ext
{
    public static Color SetA(this Color color, float value)
    {
        return new Color(color.r, color.g, color.b, value);
    }

    public static float SignedAngle(this float angle)
    {
        // Rotates the up vector by the angle about z and reads back the z Euler angle, which Unity
        // reports in 0..360; for example, -90 comes back as 270.
        return (Quaternion.FromToRotation(Vector2.up, Quaternion.Euler(0f, 0f, angle) * Vector2.up)).eulerAngles.z;
    }

    public static Vector3 X(this Vector3 vector, float x) => new Vector3(x, vector.y, vector.z);
    public static Vector3 Y(this Vector3 vector, float y) => new Vector3(vector.x, y, vector.z);
    /// <summary>
    /// With the default z of 0, this flattens a vector onto the z = 0 plane.
    /// </summary>
    public static Vector3 Z(this Vector3 vector, float z = 0) => new Vector3(vector.x, vector.y, z);
    public static Vector3 Z(this Vector2 vector, float z) => new Vector3(vector.x, vector.y, z);
    public static Vector3 Abs(this Vector3 vector) => new Vector3(Mathf.Abs(vector.x), Mathf.Abs(vector.y), Mathf.Abs(vector.z));

    private static float SmoothStep(float t)
    {
        return Mathf.Sin(-Mathf.PI / 2f + t * Mathf.PI);
    }
}
