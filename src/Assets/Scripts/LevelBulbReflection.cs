/*
 * Resets the world rotation to identity after each frame's updates, cancelling any rotation
 * inherited from the parent.
 */
using UnityEngine;
public class LevelBulbReflection : MonoBehaviour
{
	void LateUpdate()
	{
		transform.rotation = Quaternion.identity;
	}
}
