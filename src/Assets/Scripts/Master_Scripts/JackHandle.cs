/*
 * Lets the player drag a crank handle. A tap on a generated sphere collider starts a grab. While
 * the grab lasts, the screen point is raycast onto a plane and the handle turns to face it. On
 * release the handle springs back unless the box is solved. Every grab and every release resets
 * the JackBox combination progress, and each frame a shadow material receives the handle angle.
 */
using UnityEngine;
using System.Collections;

public class JackHandle : MonoBehaviour
{
	public MeshMatrix flattener;

	[Space(10)]
	public Transform a;
	public Transform b;
	public Transform c;

	[Space(10)]
	public Transform root;

	private SphereCollider coll;
	private GameObject obj;
	private bool touching;

	private Quaternion rot;

	private Plane plane;

	[Space(10)]
	public Transform grip;
	public Transform refPlane;
	public JackBox jackBox;

	public JackMelody jackMel;

	public float breakDistance = 1000;
	[Space(10)]
	public float resetSpeed;
	private Quaternion resetRot;

	[Space(10)]
	public Material shadow;
	[Space(10)]
	public bool fingerDistanceBreak;

	private void Awake()
	{
		// The tap collider lives on a separate object parented to this object's parent, so it does
		// not turn with the handle.
		obj = new GameObject("HandleColl");
		obj.transform.SetParent(transform.parent);
		coll = obj.AddComponent<SphereCollider>();

		// The reference plane sits at the flattened point midway between a and b, shifted by c
		// minus a; drag directions are measured from its position.
		refPlane.position = flattener.ToFlatPos(Vector3.Lerp(a.position, b.position, 0.5f) + (c.position - a.position));
		plane = new Plane(-refPlane.up, refPlane.position);
		resetRot = transform.rotation;
	}

	private void OnEnable()
	{
		Controll.onTappedCollider += TappedCollider;
	}

	private void OnDisable()
	{
		Controll.onTappedCollider -= TappedCollider;
	}

	private void TappedCollider(Collider collider, bool tapStart)
	{
		if (tapStart && collider == coll)
		{
			touching = true;
			AudioManager.Instance.TriggerEvent("intr_press_ama", gameObject);
			rot = transform.rotation;
			jackBox.HandleInteraction();
		}
	}

	private static readonly int Angle = Shader.PropertyToID("_Angle");

	private void Update()
	{
		var nA = flattener.ToFlatPos(a.position);
		var nB = flattener.ToFlatPos(b.position);
		// Each frame the collider is centred between the flattened a and b and scaled to twice
		// their flattened distance.
		obj.transform.position = Vector3.Lerp(nA, nB, 0.5f);
		obj.transform.localScale = Vector3.one * (nB - nA).magnitude * 2;

		if (touching)
		{
			var dir = GetTouchDir;
			// Release happens on mouse up, or, with fingerDistanceBreak set, when the drag vector
			// is longer than breakDistance; comparing squared lengths skips a square root.
			if (Input.GetMouseButtonUp(0) || fingerDistanceBreak && dir.sqrMagnitude > breakDistance*breakDistance)
			{
				touching = false;
				jackBox.HandleInteraction();
				// A solved box leaves the handle where it was let go.
				if (!JackBox.Solved)
				{
					StartCoroutine(ToStartRotAnim());
				}
				return;
			}
			// Turns the handle's up axis toward the drag direction at a framerate-scaled rate of
			// 10 per second instead of snapping to it.
			rot = Quaternion.Slerp(rot, Quaternion.LookRotation(root.forward, dir.normalized), Time.deltaTime * 10);

			transform.rotation = rot;
		}

		grip.rotation = Quaternion.LookRotation(grip.forward, -Vector3.up);

		// The shader gets 180 minus the local z angle in radians: a z of 90 gives pi/2, and a z of
		// 180 gives 0.
		shadow.SetFloat(Angle, (180 - transform.localEulerAngles.z ) * Mathf.Deg2Rad);
	}

	private IEnumerator ToStartRotAnim()
	{
		Quaternion startRot = transform.rotation;
		// resetSpeed is in degrees per second: a 90 degree offset with resetSpeed 180 takes 0.5
		// seconds.
		var duration = Vector3.Angle(startRot * Vector3.up, resetRot * Vector3.up) / resetSpeed;
		float t = 0f;

		// A new grab stops the return animation at once.
		while (t < 1f && !touching)
		{
			t += Time.deltaTime / duration;
			transform.rotation = Quaternion.Slerp(startRot, resetRot, Mathf.SmoothStep(0, 1, t));
			yield return null;
		}
	}

	private Vector3 GetPlaneTouchPos
	{
		get
		{
			var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			float lenght;
			if (plane.Raycast(ray, out lenght))
			{
				return ray.origin + ray.direction * lenght;
			}
			// A ray that misses the plane yields the world origin.
			return Vector3.zero;
		}
	}

	private Vector2 GetTouchDir
	{
		// Both points are taken back to world space before subtracting, and the result is narrowed
		// to x and y.
		get { return flattener.ToWorldPos(GetPlaneTouchPos) - flattener.ToWorldPos(refPlane.position); }
	}
}
