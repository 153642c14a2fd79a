/*
 * Reveals the key object when a tap that started on this collider ends without the pointer moving
 * past Controll.FingerMoved's 30 threshold. Any release clears the armed state, so dragging away
 * cancels.
 */
using UnityEngine;

public class OpenEnvelope : MonoBehaviour
{
	public GameObject key;
	
	private Collider col;
	private bool isActive;
	private Vector3 mouseDownPosition;
	
	private void OnEnable()
	{
		col = GetComponent<Collider>();
		Controll.onTappedCollider += Controll_onTappedCollider;
	}

	private void Controll_onTappedCollider(Collider collider, bool tapStart)
	{
		// Only tap starts arm the envelope, and an armed envelope ignores further starts until
		// released.
		if (!tapStart || isActive) return;

		if (collider == col)
		{
			isActive = true;
			mouseDownPosition = Input.mousePosition;
		}
	}

	private void OnDisable()
	{
		Controll.onTappedCollider -= Controll_onTappedCollider;
	}

	private void Update() {
		if (Input.GetMouseButtonUp(0) && isActive) {
			if (!Controll.FingerMoved(mouseDownPosition, 30)) 
			{
                Singleton<AudioManager>.Instance.TriggerEvent("parchment", gameObject);
				key.SetActive(true);
			}

			isActive = false;
		}
	}
}
