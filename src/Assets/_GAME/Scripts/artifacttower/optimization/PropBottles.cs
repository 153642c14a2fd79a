/*
 * Activates only the bottle set for the active sister and writes a playthrough count into each
 * TextMeshPro label under it, in child order.
 */
using TMPro;
using UnityEngine;

public class PropBottles : MonoBehaviour
{
	public GameObject amalie;

	public GameObject laerke;

	private static readonly int[] defaultPlaythroughs = new int[25]
	{
		120, 121, 132, 139, 184, 187, 195, 273, 329, 408,
		128, 198, 444, 163, 177, 450, 182, 111, 101, 155,
		490, 180, 1111, 1011, 1308
	};

	private void Awake()
	{
		amalie.SetActive(SisterSet.Amalie);
		laerke.SetActive(!SisterSet.Amalie);
		TextMeshPro[] componentsInChildren = (SisterSet.Amalie ? amalie : laerke).GetComponentsInChildren<TextMeshPro>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			// The first 25 labels take the fixed list in order. Any beyond that get a random value
			// from 120 to 1499, because the integer Random.Range excludes its upper bound.
			if (i < defaultPlaythroughs.Length)
			{
				componentsInChildren[i].text = defaultPlaythroughs[i].ToString();
			}
			else
			{
				componentsInChildren[i].text = Random.Range(120, 1500).ToString();
			}
		}
	}
}
