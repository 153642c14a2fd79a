/*
 * Toggles noise-and-grain and bloom together; the noise component's current state decides both, so
 * mismatched states end up equal.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleImageEffects : MonoBehaviour
{
    public UnityStandardAssets.ImageEffects.NoiseAndGrain noise;
    public UnityStandardAssets.ImageEffects.Bloom bloom;
    public Image image;

    public void ToggleEffects()
    {
        bool on = noise.enabled;
        noise.enabled = !on;
        bloom.enabled = !on;
        image.color = on ? Color.gray : Color.white;
    }
}
