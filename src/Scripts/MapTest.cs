/*
 * Stores the object's starting x and y, then wraps it onto sphereMap's sphere each frame.
 */
using UnityEngine;

public class MapTest : MonoBehaviour {
    public MapToSphere sphereMap;

    private Vector2 pos2D;
    
    private void OnEnable() {
        pos2D = transform.position;
    }

    private void Update() {
        sphereMap.MapThis(transform, pos2D);
    }
}
