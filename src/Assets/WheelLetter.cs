/*
 * Shows a letter only while its forward axis is within about 16 degrees of world forward (dot
 * above 0.96). It toggles the renderer and TextMeshPro only when visibility changes.
 */
using UnityEngine;
using TMPro;

public class WheelLetter : MonoBehaviour
{
    private bool visible;
    private MeshRenderer mR;
    private TextMeshPro tmp;

    public void Awake()
    {
        visible = true;
        mR = GetComponent<MeshRenderer>();
        tmp = GetComponent<TextMeshPro>();
    }

    void Update()
    {
        bool localVisible = Vector3.Dot(transform.forward, Vector3.forward) > 0.96f;

        if (localVisible != visible)
        {
            visible = localVisible;
            mR.enabled = visible;
            tmp.enabled = visible;
        }
    }
}
