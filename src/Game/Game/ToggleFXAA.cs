/*
 * Flips the FXAA component's enabled state and greys the button image while the effect is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleFXAA : MonoBehaviour
{
    public FXAA fxaa;
    public Image image;

    public void ToggleEffect()
    {
        bool on = fxaa.enabled;
        fxaa.enabled = !on;
        image.color = on ? Color.gray : Color.white;
    }
}
