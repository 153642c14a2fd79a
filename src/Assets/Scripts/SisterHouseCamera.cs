/*
 * Returns 24.6 as the x position when SisterSet.Amalie is set, otherwise 0.
 */
using UnityEngine;

public class SisterHouseCamera : MonoBehaviour
{
    public float GetXPos()
    {
        return SisterSet.Amalie ? 24.6f : 0f;
    }
}
