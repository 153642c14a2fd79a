/*
 * Asset that pairs each source sprite with the sample sprite at the same index.
 */
using UnityEngine;

[CreateAssetMenu]
public class RavenSampleSprites : ScriptableObject
{
	public Sprite[] source;
	public Sprite[] sample;
}
