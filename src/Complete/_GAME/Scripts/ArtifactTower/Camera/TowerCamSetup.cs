/*
 * Adds no behaviour, because Start and Update are both empty.
 */
using UnityEngine;

public class TowerCamSetup : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
