/*
 * Float extensions that linearly remap a value between ranges: 5 in 0..10 mapped to 100..200 gives
 * 150, and Map01 clamps to 0..1.
 */
using UnityEngine;

public static class HelperFunctions
{
    public static float Map(this float value, float inMin, float inMax, float outMin, float outMax)
    {
        return (value - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
    }
    
    public static float Map01(this float value, float inMin, float inMax)
    {
        return Mathf.Clamp01(Map(value, inMin, inMax, 0, 1));
    }
}
