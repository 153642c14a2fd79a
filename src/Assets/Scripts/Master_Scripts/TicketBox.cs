/*
 * Controls the ticket reveal. The animator stays frozen, and OnEnable poses it at the start or the
 * end depending on JackBox.Solved. ShowTheTicket lets it play while the ticket grows from scale 12
 * to 22 over about a second.
 */
using UnityEngine;
using System.Collections;

public class TicketBox : MonoBehaviour
{
	public Animator animator;
	public GameObject ticket;

	private void Awake()
	{
		animator.speed = 0;
	}

	private void OnEnable()
	{
		animator.Play("Take001", 0, JackBox.Solved ? 1 : 0);
		// Evaluating with a zero step applies the chosen pose at once even though speed is 0.
		animator.Update(0);
		animator.speed = 0;
		ticket.SetActive(JackBox.Solved);
	}

	public void ShowTheTicket()
	{
		animator.speed = 1;
		ticket.SetActive(true);
		StartCoroutine(TicketScale());
	}

	private IEnumerator TicketScale()
	{
		float count = 0;
		while (count < 1)
		{
			count += Time.deltaTime * 1;
			ticket.transform.localScale = Vector3.one * Mathf.Lerp(12, 22, count);
			yield return null;
		}
	}
}
