/*
 * Registers onTappedCollider with Controll.onTappedCollider while the object is enabled and
 * unregisters it when the object is disabled.
 */
using UnityEngine;

public class LetterMove : MonoBehaviour
{
	private void OnEnable()
	{
		Controll.onTappedCollider += onTappedCollider;
	}

	private void OnDisable()
	{
		Controll.onTappedCollider -= onTappedCollider;
	}

	private void onTappedCollider(Collider collider, bool tapStart)
	{
	}


}
