/*
 * During a cut-scene, moves cam from fallFrom to its starting local position over fallTime
 * seconds, eased by SmoothStep. It then marks the hub entered and saves.
 */
using System.Collections;
using UnityEngine;

public class EnterTheClockWorld : MonoBehaviour
{
    //First arrival in hub 1: the camera falls out of the clock into the world

    public Transform cam;
    public Vector3 fallFrom;
    public float fallTime = 3;

    public void EnterTheWorld()
    {
        StartCoroutine(FallOutOfClock());
    }

    private IEnumerator FallOutOfClock()
    {
        CutScene.IsPlaying = true;
        ThemeAndAmbience.FallOutClock();

        // Read before the first move, so the camera's placed position becomes the landing point.
        Vector3 landPos = cam.localPosition;
        float lerp = 0;
        while (lerp < 1)
        {
            lerp += Time.deltaTime / fallTime;
            cam.localPosition = Vector3.Lerp(fallFrom, landPos, Mathf.SmoothStep(0, 1, lerp));
            yield return null;
        }

        CutScene.IsPlaying = false;
        Hub01.HasBeenEntered = true;
        SaveSystem.Save();
    }
}
