/*
 * Turns the handle's sweep past this latch into lock input. The latch rises as the handle points
 * toward it. A pass that goes from one side to the other reports its starting side to
 * JackBox.SetTransition.
 */
using UnityEngine;

public class LockTest : MonoBehaviour
{
	public Transform handle;

	public float movementRange;
	public float reactionRange;


	private Vector3 rootPos;

	private bool movingUp;
	private bool startingLeft;

	[Space(10)]
	public JackBox jackBox;

	private void Awake()
	{
		rootPos = transform.localPosition;
	}

	private void Update()
	{
		var upDot = Vector3.Dot(-handle.up, transform.up);
		// Only dot values within reactionRange of 1 count: with reactionRange 0.2, a dot of 0.9
		// gives 0.5. At 0 the latch sits movementRange below rootPos.
		var lerp = Mathf.InverseLerp(1 - reactionRange, 1, upDot);
		transform.localPosition = rootPos + Vector3.up * Mathf.SmoothStep(-movementRange, 0, lerp);

		if (lerp > 0 && !movingUp)
		{
			movingUp = true;
			startingLeft = Vector3.Dot(-handle.up, transform.right) < 0;
			AudioManager.Instance.TriggerEvent("jib_handle_tick", gameObject);
		}

		// A pass ends when the handle leaves the reaction zone, and it counts only if the handle
		// came out on the other side, so backing out does nothing.
		if (movingUp && Mathf.Approximately(lerp, 0))
		{
			movingUp = false;
			var nowLeft = Vector3.Dot(-handle.up, transform.right) < 0;

			var valid = nowLeft != startingLeft;
			if (valid)
			{
				jackBox.SetTransition(startingLeft);
			}
		}
	}
}
