/*
 * Empty MonoBehaviour: Start and Update do nothing.
 */
using UnityEngine;

public class MeasureDist : MonoBehaviour {

	void Start() {
		
	}

	void Update() {
		
	}
}
