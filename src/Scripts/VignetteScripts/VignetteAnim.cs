/*
 * Supplies a Perlin-noise flicker factor near 1: with flicker 0.3 it stays roughly between 0.7 and
 * 1.
 */
using System;
using UnityEngine;

public class VignetteAnim : MonoBehaviour {
    [Range(0, 1)]
    public float flicker;
    public float flickerSpeed;

    public float Flicker => 1 + (Mathf.PerlinNoise(Time.realtimeSinceStartup * flickerSpeed, 0.2f) - 1) * flicker;
}
