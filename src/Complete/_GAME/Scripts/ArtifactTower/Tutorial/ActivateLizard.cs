/*
 * When a collider tagged Lizard leaves the trigger, this starts the run animation and the
 * footsteps text. One second later it shows the dead lizard, destroys the live one and slides the
 * cage door from fromAnchor to toAnchor over duration seconds. It then removes this component.
 */
using System.Collections;
using UnityEngine;

public class ActivateLizard : MonoBehaviour
{
	public Animator anim;

	public GameObject lizard;

	public AnimateFootSteps footStepsText;

	public GameObject lizardDead;

	private ActivateLizard actLiz;

	[Space(10f)]
	public GameObject fromAnchor;

	public GameObject toAnchor;

	[Space(10f)]
	public float lizardTime;

	public GameObject cageDoor;

	public float duration = 0.2f;

	private void Start()
	{
		// GetComponent returns this same component, which is destroyed once the door finishes
		// moving.
		actLiz = GetComponent<ActivateLizard>();
	}

	private void OnTriggerExit(Collider lizard)
	{
		if (lizard.gameObject.CompareTag("Lizard"))
		{
			anim.SetTrigger("isRunning");
			footStepsText.Show();
			StartCoroutine(WaitToKill());
		}
	}

	private IEnumerator WaitToKill()
	{
		yield return new WaitForSeconds(1f);
		lizardDead.SetActive(true);
		// Destroys the lizard field's object, not the collider parameter of the same name.
		Object.Destroy(lizard);
		StartCoroutine(NoEscape(fromAnchor.transform.position, toAnchor.transform.position));
	}

	private IEnumerator NoEscape(Vector3 startPos, Vector3 endPos)
	{
		float lerp = 0f;
		// A duration of 0.2 gives a speed of 5, so lerp reaches 1 in about 0.2 s; Vector3.Lerp
		// clamps the final overshoot.
		float speed = 1f / duration;
		while (lerp < 1f)
		{
			lerp += Time.deltaTime * speed;
			cageDoor.transform.position = Vector3.Lerp(startPos, endPos, lerp);
			yield return null;
		}
		Object.Destroy(actLiz);
	}
}
