/*
 * Flips the static EffectCam.ToggledOn flag and recolours the button each frame, so the button
 * also follows changes made elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleVignette : MonoBehaviour
{
    public Image image;

    public void ToggleV()
    {
        EffectCam.ToggledOn = !EffectCam.ToggledOn;
    }

    void Update()
    {
        image.color = EffectCam.ToggledOn ? Color.white : Color.gray;
    }
}
