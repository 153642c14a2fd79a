/*
 * Records the local positions of every child Rigidbody2D in Awake and returns the chain to that
 * rest pose when disabled and on the first physics step after each enable, with zero rotation,
 * zero velocity and the bodies asleep.
 */
using UnityEngine;
public class RigidChain2DReset : MonoBehaviour
{
	Rigidbody2D[] rigidBodys;
	bool freeze = false;
	Vector3[] localPos;

	void Awake()
	{
		rigidBodys = GetComponentsInChildren<Rigidbody2D>();
		localPos = new Vector3[rigidBodys.Length];

		for (int i = 0; i < rigidBodys.Length; i++)
		{
			localPos[i] = rigidBodys[i].transform.localPosition;
			// Asleep bodies hold still until a force or contact wakes them.
			rigidBodys[i].Sleep();
		}
	}

	void OnEnable()
	{
		freeze = true;
	}

	void OnDisable()
	{
		for (int i = 0; i < rigidBodys.Length; i++)
		{
			rigidBodys[i].transform.localRotation = Quaternion.identity;
			rigidBodys[i].transform.localPosition = localPos[i];
			rigidBodys[i].velocity = Vector2.zero;
			rigidBodys[i].angularVelocity = 0;
			rigidBodys[i].Sleep();
		}
	}

	void FixedUpdate()
	{
		if (freeze)
		{
			freeze = false;
			for (int i = 0; i < rigidBodys.Length; i++)
			{
				rigidBodys[i].transform.localRotation = Quaternion.identity;
				rigidBodys[i].transform.localPosition = localPos[i];
				rigidBodys[i].velocity = Vector2.zero;
				rigidBodys[i].angularVelocity = 0;
				rigidBodys[i].Sleep();
			}
		}
	}
}
