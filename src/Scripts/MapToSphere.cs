/*
 * Wraps 2D positions onto a sphere whose radius is half this object's x scale, treating 2D
 * distance as arc length.
 */
using UnityEngine;

public class MapToSphere : MonoBehaviour {
    public static Vector3 GetPointOnSphere(Vector2 pos2D, float radius) {
        float circumference = 2 * Mathf.PI * radius;

        // One circumference equals 360°: with radius 1, x = π gives 180° of longitude.
        float latitude  = -pos2D.y / circumference * 360;
        float longitude = pos2D.x  / circumference * 360;

        // The unrotated point is the sphere's front, at -forward × radius.
        return Quaternion.Euler(-latitude, -longitude, 0) * (-Vector3.forward * radius);
    }

    public void MapThis(Transform mapThis, Vector2 pos2D) {
        float scale = transform.localScale.x * 0.5f;

        Vector3 pos = GetPointOnSphere(pos2D, scale);
        
        Quaternion rot = Quaternion.FromToRotation(Vector3.forward, pos.normalized);
        
        mapThis.position = transform.position + pos;
        mapThis.rotation = rot;
    }
    
    public Placement MapThis(Vector2 pos2D) {
        float scale = transform.localScale.x * 0.5f;

        Vector3 pos = GetPointOnSphere(pos2D, scale);
        
        Quaternion rot = Quaternion.FromToRotation(-Vector3.forward, pos.normalized);
        
        // The result is relative to that front point: pos2D (0,0) gives -forward × r + forward ×
        // r, which is zero.
        return new Placement(pos + Vector3.forward * scale, rot);
    }
}
