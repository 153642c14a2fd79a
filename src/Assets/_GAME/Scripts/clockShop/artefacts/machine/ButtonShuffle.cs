/*
 * Shuffles the buttons among the starting positions of all but the last button, which never moves.
 * The first NewOrder call records those positions as slots. Each order is then a random
 * permutation of slot indices. StartShuffle jumps the buttons to their new slots, while Shuffle
 * eases them there over shuffleTime and then calls onDone.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class ButtonShuffle : MonoBehaviour
{
	// same order as Generator.buttons; the last one stays in the middle of the grid
	public Transform[] buttons;

	[Space(10f)]
	public float shuffleTime;

	private Vector3[] slots;

	public void StartShuffle()
	{
		int[] order = NewOrder();
		for (int i = 0; i < order.Length; i++)
		{
			buttons[i].position = slots[order[i]];
		}
	}

	public IEnumerator Shuffle(Action onDone)
	{
		int[] order = NewOrder();
		Vector3[] from = new Vector3[order.Length];
		for (int i = 0; i < order.Length; i++)
		{
			from[i] = buttons[i].position;
		}
		for (float t = 0f; t < 1f; )
		{
			t = Mathf.Min(1f, t + Time.deltaTime / shuffleTime);
			for (int i = 0; i < order.Length; i++)
			{
				buttons[i].position = Vector3.Lerp(from[i], slots[order[i]], Mathf.SmoothStep(0f, 1f, t));
			}
			yield return null;
		}
		onDone();
	}

	private int[] NewOrder()
	{
		if (slots == null)
		{
			slots = new Vector3[buttons.Length - 1];
			for (int i = 0; i < slots.Length; i++)
			{
				slots[i] = buttons[i].position;
			}
		}
		int[] order = new int[slots.Length];
		for (int i = 0; i < order.Length; i++)
		{
			order[i] = i;
		}
		// Fisher–Yates: each i swaps with a j from 0 to i (Random.Range's int maximum is
		// exclusive), so every order is equally likely.
		for (int i = order.Length - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			int swap = order[i];
			order[i] = order[j];
			order[j] = swap;
		}
		return order;
	}
}
