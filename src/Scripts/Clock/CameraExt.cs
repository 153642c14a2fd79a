/*
 * Derives the horizontal field of view in degrees from the camera's vertical fieldOfView and
 * aspect ratio.
 */
using UnityEngine;

public static class cameraExt {
    public static float hFov(this Camera camera) {
        return (2 * Mathf.Atan(camera.aspect * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad))) * Mathf.Rad2Deg;
    }
}
