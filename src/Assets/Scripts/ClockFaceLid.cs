/*
 * Shows or hides the lid's internals and swaps the lid material, depending on the angle from which
 * the camera sees the lid, and runs a closing animation. Each frame Update takes the dot product
 * of the lid's forward axis with the direction from the camera to the lid. A positive value turns
 * the internals on. A value below CloseLidAngle selects the opaque material. CloseIt either
 * animates the lid to its identity rotation through CloseAnim or snaps it there at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClockFaceLid : MonoBehaviour
{
    public GameObject internalStuff;
    public Transform cam;
    public Material[] lidMats;
    public MeshRenderer meshRenderer;
    /// <summary>
    /// Caches the material state last applied, so that the renderer's material is only replaced
    /// when the state flips. It starts false, so the material is left as authored until the first
    /// frame whose dot product is below CloseLidAngle.
    /// </summary>
    bool showOpaque = false;

    void Update()
    {
        var toCam = (transform.position - cam.position).normalized;
        // Dot product of two unit vectors: 1 when the camera looks straight along the lid's
        // forward axis, 0 when it looks edge-on, negative when it looks from behind.
        var angle = Vector3.Dot(toCam, transform.forward);
        var showInternal = angle > 0f;
        if (showInternal != internalStuff.activeInHierarchy)
        {
            internalStuff.SetActive(showInternal);
        }

        // Example: a dot of 0.3 keeps the internals active but picks lidMats[1], while a dot of
        // 0.9 picks lidMats[0]. lidMats needs at least two entries.
        var showOpaque = angle < CloseLidAngle;
        if (showOpaque != this.showOpaque)
        {
            this.showOpaque = showOpaque;
            meshRenderer.material = lidMats[this.showOpaque ? 1 : 0];
        }
    }

    const float CloseLidAngle = 0.4f;

    public void CloseIt(bool itsLive)
    {
        if (itsLive)
        {
            Singleton<AudioManager>.Instance.TriggerEvent("mc_close_begin", gameObject);
            StartCoroutine(CloseAnim());
        }
        else
        {
            transform.localRotation = Quaternion.identity;
        }
    }

    IEnumerator CloseAnim()
    {
        // CutScene.IsPlaying stays true for the whole rotation and is cleared only after the
        // completion audio event.
        CutScene.IsPlaying = true;
        var t = 0f;
        var start = transform.localRotation;
        while (t < 1f)
        {
            // The factor 0.5 makes t reach 1 after about two seconds, and SmoothStep eases the
            // slerp at both ends.
            t += Time.deltaTime * 0.5f;
            transform.localRotation = Quaternion.Slerp(start, Quaternion.identity,
                Mathf.SmoothStep(0f, 1f, t));
            yield return null;
        }
        
        Singleton<AudioManager>.Instance.TriggerEvent("mc_closed_complete", gameObject);
        CutScene.IsPlaying = false;
    }
}
