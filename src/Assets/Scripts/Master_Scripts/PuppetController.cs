/*
 * Bends a spring mesh along a line that is straight and then circular, flattens it with
 * MeshMatrix, and places the puppet top and a click target at the spring's tip. Awake groups the
 * vertices by height once, and each frame every group is moved as a ring whose position and tilt
 * come from CirclePos and CircleRot. The animator stays frozen except while PuppetJump plays the
 * jump once; after that, or if JackBox is already solved, tapping the top scrubs a click
 * animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PuppetController : MonoBehaviour
{
	/// <summary>
	/// A ring of vertices that share one y value; each vertex keeps its x and z, and its height is
	/// replaced by a point on the bent line.
	/// </summary>
	class YValueVertices
	{
		private readonly float y;
		/// <summary>
		/// Static, so it holds the largest y seen by any group of any puppet; animLength is twice
		/// that value.
		/// </summary>
		private static float length;
		private readonly List<Vector3> verts = new List<Vector3>();
		private readonly List<int> vertIndexes = new List<int>();

		public YValueVertices(Vector3 vertice, int index)
		{
			y = vertice.y;
			length = Mathf.Max(length, y);
			verts.Add(vertice);
			vertIndexes.Add(index);
		}

		public static float animLength { get { return length*2; } }

		public bool Add(Vector3 vertice, int index)
		{
			// Heights match by Mathf.Approximately, so vertices that are slightly uneven join an
			// existing ring.
			if (Mathf.Approximately(vertice.y, y))
			{
				verts.Add(vertice);
				vertIndexes.Add(index);
				return true;
			}
			return false;
		}

		public void Transform(float factor, float scale, float stiffness, float bend, float angle, List<Vector3> vertices)
		{
			// A vertex at half the maximum height with factor 1 gets pos 0.25, a quarter of the
			// way along the line.
			var pos = y * factor / animLength;

			var worldPos = CirclePos(animLength * scale, pos, stiffness, bend, angle);
			var rot = CircleRot(pos, stiffness, bend, angle);

			var cnt = verts.Count;
			for (int i = 0; i < cnt; i++)
			{
				vertices[vertIndexes[i]] = worldPos + rot * new Vector3(verts[i].x, 0, verts[i].z);
			}
		}
	}

	private readonly List<YValueVertices> yVertices = new List<YValueVertices>();
	public MeshMatrix meshMatrix;

	public MeshFilter meshFilter;
	[Range(0, 1)]
	public float min;
	[Range(0, 1)]
	public float max;
	public float time;

	[Space(10)]
	public Transform top;

	[Space(10)]
	[Range(-1, 1)]
	public float bend;
	[Range(0, 1)]
	public float scale;
	[Range(0, 1)]
	public float range;
	[Range(-180, 180)]
	public float angle;

	[Space(10)]
	[Range(0, 1)]
	public float stiffness;

	[Space(10)]
	[Range(-180, 180)]
	public float puppetAngle;
	private Mesh mesh;
	private List<Vector3> vertices;

	public Animator animator;

	private bool clickablePuppet;

	private bool gotClicked;
	private int clickStateHash;

	[Space(10)]
	public Transform clicky;

	private void Awake()
	{
		clickStateHash = Animator.StringToHash("PuppetClickAnim");
		animator.speed = 0;
		mesh = meshFilter.mesh;

		var allVertices = mesh.vertices;

		// Each vertex joins the first ring with its height or starts a new ring, so a mesh with N
		// distinct heights builds N groups.
		for (int i = 0; i < allVertices.Length; i++)
		{
			var shouldAdd = true;
			for (int j = 0; j < yVertices.Count; j++)
			{
				if (yVertices[j].Add(allVertices[i], i))
				{
					shouldAdd = false;
					break;
				}
			}

			if (shouldAdd)
			{
				yVertices.Add(new YValueVertices(allVertices[i], i));
			}
		}

		// Filled with zeros up front because Transform writes by vertex index.
		vertices = new List<Vector3>(allVertices.Length);

		for (int i = 0; i < allVertices.Length; i++)
		{
			vertices.Add(Vector3.zero);
		}
	}

	private void OnEnable()
	{
		// A solved box shows the jump already at its end; otherwise the jump waits at its start.
		animator.Play("PuppetJumpAnim", 0, JackBox.Solved ? 1 : 0);
		clickablePuppet = clickablePuppet || JackBox.Solved;
		clicky.gameObject.SetActive(clickablePuppet);
		Controll.onTappedCollider += OnTappedCollider;
	}

	private void OnDisable()
	{
		Controll.onTappedCollider -= OnTappedCollider;
	}

	private void OnTappedCollider(Collider collider1, bool tapstart)
	{
		if (tapstart && clickablePuppet && !gotClicked && collider1.transform == clicky)
		{
			StartCoroutine(PuppetClickAnim());
		}
	}

	public void PuppetJump()
	{
		animator.speed = 1;
		StartCoroutine(WaitForAnim());
	}

	private IEnumerator WaitForAnim()
	{
		while (true)
		{
			// Polls until the jump state has played through once, then freezes the animator,
			// allows clicking and switches straight to the click state.
			if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
			{
				animator.speed = 0;
				clickablePuppet = true;
				animator.CrossFade(clickStateHash, 0);
				break;
			}
			yield return null;
		}
	}

	private void Update()
	{
		// A sine wave over time that is 0 at time 0, 1 at time 0.5 and 0 again at 1; lerp maps it
		// into min..max and t doubles it. For example, min 0.2 at time 0 gives t 0.4.
		var a = (time * 2f * Mathf.PI) - (Mathf.PI / 2);
		var lerp = Mathf.Lerp(min, max, Mathf.Sin(a) * 0.5f + 0.5f);

		var t = lerp * 2;

		var cnt = yVertices.Count;
		for (int i = 0; i < cnt; i++)
		{
			yVertices[i].Transform(t, scale, stiffness, bend, angle, vertices);
		}

		var m = transform.localToWorldMatrix;
		var nm = transform.worldToLocalMatrix;

		cnt = vertices.Count;

		// Each vertex goes to world space, through ToFlatPos and back to local space, so the
		// flattening follows the object's transform.
		for (int i = 0; i < cnt; i++)
		{
			vertices[i] = nm.MultiplyPoint3x4(meshMatrix.ToFlatPos(m.MultiplyPoint3x4(vertices[i])));
		}

		mesh.SetVertices(vertices);

		var pos = transform.position + CirclePos(YValueVertices.animLength * scale, t * 0.5f, stiffness, bend, angle);
		// The top's tilt is sampled a quarter cycle earlier than its position, so its rotation
		// lags the bounce.
		var a2 = ((time - 0.25f) * 2f * Mathf.PI) - (Mathf.PI / 2);
		var newLerp = Mathf.Lerp(min, max, Mathf.Sin(a2) * 0.5f + 0.5f);

		var t2 = newLerp * 2;
		var rot = CircleRot(t2 * 0.5f, stiffness, bend, angle) * Quaternion.AngleAxis(puppetAngle, Vector3.up);

		top.position = pos;
		top.rotation = rot;

		if (clickablePuppet)
		{
			if (!clicky.gameObject.activeInHierarchy)
			{
				clicky.gameObject.SetActive(true);
			}

			clicky.position = meshMatrix.ToFlatPos(pos);
			// The click target turns to the tip's up direction projected onto the XY plane.
			clicky.rotation = Quaternion.FromToRotation(Vector3.up, Vector3.ProjectOnPlane(rot * Vector3.up, Vector3.forward).normalized);
		}
	}

	private static Vector3 CirclePos(float lineLength, float lineLerp, float stiffness, float bend, float angle)
	{
		var basic = Vector3.up * lineLength * lineLerp;
		// Up to the stiffness fraction the line is straight, and it is straight everywhere when
		// bend is zero.
		if (QuameVioMath.SameAs(bend, 0) || lineLerp <= stiffness) return basic;

		var partLerp = Mathf.InverseLerp(stiffness, 1, lineLerp);

		// The radius is chosen so that the bent part, lineLength times (1 - stiffness), covers
		// bend full turns. For example, bend 0.25, stiffness 0.5 and length 2 give a radius of
		// 2/pi, and the tip ends a quarter circle round at (2/pi, 1 + 2/pi) before the y rotation.
		var radius = 1f / bend / 2 / Mathf.PI * (lineLength * (1 - stiffness));

		Vector3 axis = new Vector2(radius, stiffness * lineLength);

		// At partLerp 0 the offset is (-radius, 0), so the arc starts where the straight part
		// ends.
		var circleAngle = bend * (1 - partLerp - 1) * Mathf.PI * 2;
		return Quaternion.AngleAxis(angle, Vector3.up) * (axis + new Vector3(Mathf.Cos(Mathf.PI + circleAngle), Mathf.Sin(Mathf.PI + circleAngle), 0f) * radius);
	}

	private static Quaternion CircleRot(float lineLerp, float stiffness, float bend, float angle)
	{
		if (QuameVioMath.SameAs(bend, 0) || lineLerp <= stiffness) return Quaternion.identity;

		var partLerp = Mathf.InverseLerp(stiffness, 1, lineLerp);
		// Tilts about z by bend times -360 degrees over the bent part, matching the arc's turn,
		// then turns about y by angle.
		var q = Quaternion.AngleAxis(angle, Vector3.up) * Quaternion.AngleAxis(partLerp * bend * -360, Vector3.forward);

		var newVector = q * Vector3.up;
		return Quaternion.FromToRotation(Vector3.up, newVector);
	}

	private IEnumerator PuppetClickAnim()
	{
		AudioManager.Instance.TriggerEvent("touch_hard_wood", gameObject);

		AudioManager.Instance.TriggerEvent("jib_doll_spring", gameObject);
		gotClicked = true;
		float clickAnimLerp = 0;

		// Scrubs the click state by hand over about one second, since the animator stays at speed
		// 0; gotClicked blocks new taps until this finishes.
		while (clickAnimLerp < 1)
		{
			clickAnimLerp += Time.deltaTime;
			animator.Play(clickStateHash, 0, clickAnimLerp);
			yield return null;
		}
		gotClicked = false;
	}
}
