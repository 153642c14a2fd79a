/*
 * Enables the camera's NoiseAndGrain effect when running in the editor or on a non-mobile
 * platform.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class EnableCamNoise : MonoBehaviour
{
    void Awake()
    {
        if (Application.isEditor || !Application.isMobilePlatform)
        {
            GetComponent<NoiseAndGrain>().enabled = true;
        }
    }
}
