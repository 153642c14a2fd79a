/*
 * Destroys every object tagged number when its Destroy method is called.
 */
using UnityEngine;

public class RemoteDestroy : MonoBehaviour {
	public void Destroy () {
		GameObject[] numbers = GameObject.FindGameObjectsWithTag("number");
		for (int i = 0; i < numbers.Length; i++) {
			Destroy(numbers[i]);
		}
	}
}
