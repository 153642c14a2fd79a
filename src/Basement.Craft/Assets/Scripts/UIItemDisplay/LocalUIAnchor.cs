/*
 * Moves a LocalUIShow item from where it is to a point item.distance in front of the camera,
 * turning it to the camera's rotation. It then waits for a mouse release and calls the callback.
 * ShowAndTake then also deactivates the item. ItemVisible stays true for the whole show.
 */
using System.Collections;
using UnityEngine;

public static class LocalUIAnchor
{
    public static bool ItemVisible;
    public static Camera cam;

    private const float flySpeed = 2f;

    public static void ShowAndTake(LocalUIShow item, System.Action onTaken)
    {
        item.StartCoroutine(Show(item, true, onTaken));
    }

    public static void ShowAndUse(LocalUIShow item, System.Action onUsed)
    {
        item.StartCoroutine(Show(item, false, onUsed));
    }

    static IEnumerator Show(LocalUIShow item, bool take, System.Action onDone)
    {
        ItemVisible = true;

        if (cam == null)
        {
            cam = Camera.main;
        }

        Transform itemT = item.transform;
        Vector3 startPos = itemT.position;
        Quaternion startRot = itemT.rotation;
        // Fixed at the start, so a camera that moves during the flight is not followed, though its
        // rotation is read every frame.
        Vector3 anchorPos = cam.transform.position + cam.transform.forward * item.distance;

        float lerp = 0f;
        while (lerp < 1f)
        {
            // With flySpeed 2, the flight lasts about half a second.
            lerp += Time.deltaTime * flySpeed;
            float smoothLerp = Mathf.SmoothStep(0f, 1f, lerp);
            itemT.position = Vector3.Lerp(startPos, anchorPos, smoothLerp);
            itemT.rotation = Quaternion.Slerp(startRot, cam.transform.rotation, smoothLerp);
            yield return null;
        }

        // The wait begins only after the flight, so a release during the flight does not count.
        while (!Input.GetMouseButtonUp(0))
        {
            yield return null;
        }

        ItemVisible = false;
        onDone();

        if (take)
        {
            item.gameObject.SetActive(false);
        }
    }
}
