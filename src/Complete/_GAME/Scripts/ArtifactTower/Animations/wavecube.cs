/*
 * Moves each cube's Y along a shared sine wave, phase-shifted by timeShift per index. Amplitude
 * grows linearly with the index, starting from 0 for the first cube.
 */
using UnityEngine;

public class wavecube : MonoBehaviour
{
	public Transform[] cubes;

	public float speed;

	public float timeShift;

	public float amount;

	private float animTime;

	private void Update()
	{
		animTime += Time.deltaTime * speed;
		for (int i = 0; i < cubes.Length; i++)
		{
			Vector3 position = cubes[i].transform.position;
			// With 4 cubes, the last gets 3/4 of amount.
			float amplitude = amount * ((float)i / cubes.Length);
			cubes[i].transform.position = new Vector3(position.x, Mathf.Sin(animTime + i * timeShift) * amplitude, position.z);
		}
	}
}
