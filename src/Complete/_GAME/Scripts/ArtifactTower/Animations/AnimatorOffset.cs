/*
 * Restarts the animator on layer 0 at a random normalized time whenever it is enabled.
 */
using System;
using UnityEngine;

public class AnimatorOffset : MonoBehaviour
{
	private void OnEnable()
	{
		GetComponent<Animator>().Play(0, 0, UnityEngine.Random.Range(0f, 1f));
	}
}
