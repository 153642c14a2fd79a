/*
 * UI toggle that switches every BlendModeEffect in the scene and its SpriteRenderer on or off,
 * greying the button while they are off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleBlendLights : MonoBehaviour
{
    public Image image;

    /// <summary>
    /// Starts as on, so the first call turns every effect off whatever its current state.
    /// </summary>
    private bool on = true;

    public void ToggleLights()
    {
        on = !on;

        BlendModes.BlendModeEffect[] lights = FindObjectsOfType<BlendModes.BlendModeEffect>();

        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].enabled = on;
            lights[i].GetComponent<SpriteRenderer>().enabled = on;
        }

        image.color = on ? Color.white : Color.gray;
    }
}
