/*
 * Plays a one-shot animation and removes the object once it passes halfway: SetActive(false) runs
 * OnDisable while playing is still true, which destroys it.
 */
using UnityEngine;
public class Puff : MonoBehaviour
{
	public Animator animator;
	bool playing;

	void OnDisable()
	{
		if (playing)
		{
			animator.enabled = false;
			Destroy(gameObject);
		}
	}

	void Update()
	{
		if (!playing)
		{
			playing = true;
		}

		if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.5f)
		{
			animator.enabled = false;
			gameObject.SetActive(false);
			playing = false;
		}
	}
}
