/*
 * Drives a bird's mechanical parts. On Start it gathers the IMechAnim on each listed object, then
 * either starts them at once when WheelNameManager.IsSolved or freezes the Animator on its first
 * frame. WakeUp resumes the Animator. EnableAnim hands over from the Animator to the looping part
 * animations, pins the object to its local origin and sends the start sound.
 */
using UnityEngine;

public class MechAnimEnable : MonoBehaviour
{
	public Animator animator;
	public GameObject[] mechAnims;

	private IMechAnim[] anims;

	private bool activeAnim;

	private bool resetWhenDone;

	private void Start()
	{
		anims = new IMechAnim[mechAnims.Length];
		for (int i = 0; i < mechAnims.Length; i++)
		{
			anims[i] = mechAnims[i].GetComponent<IMechAnim>();
		}

		if (WheelNameManager.IsSolved) EnableAnim();
		else
		{
			// Update(0) applies the pose at time zero before disabling, so the bird holds its
			// starting pose until WakeUp.
			animator.Update(0);
			animator.enabled = false;
		}
	}

	private void LateUpdate()
	{
		if (resetWhenDone && !animator.enabled && transform.localPosition != Vector3.zero)
		{
			transform.localPosition = Vector3.zero;
		}
	}

	private void OnEnable()
	{
		if (activeAnim) Singleton<AudioManager>.Instance.TriggerEvent("bird_movement_start", gameObject);
	}

	public void WakeUp()
	{
		animator.enabled = true;
		resetWhenDone = true;
	}

	public void StopBirdSound() => Singleton<AudioManager>.Instance.TriggerEvent("bird_movement_stop", gameObject);

	public void EnableAnim()
	{
		Singleton<AudioManager>.Instance.TriggerEvent("bird_movement_start", gameObject);
		activeAnim = true;
		for (int i = 0; i < mechAnims.Length; i++)
		{
			anims[i].EnableAnim(activeAnim);
		}
		animator.enabled = false;
		transform.localPosition = Vector3.zero;
	}
}
