/*
 * Builds a procedural ribbon mesh from pointsCount rings of three vertices each (inner edge,
 * centre, outer edge), spaced along local Z and twisted about it, with radius and width growing
 * along power curves. The geometry is built in Awake, and every frame when liveUpdate is set.
 * Colours and UVs are rebuilt every frame to scroll the texture and fade the tail, and the object
 * spins about Z.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spiral : MonoBehaviour
{
	public int pointsCount;
	public float turnSpeed;
	public float offset;
	float angle = 0;

	[SpaceAttribute(10)]
	float alpha;
	[SpaceAttribute(10)]
	float finish;

	public float depth;

	[SpaceAttribute(10)]
	public float twist;
	public float radius;
	public float width;
	public float radPow;
	public float widthPow;

	[SpaceAttribute(10)]
	public float uvSpread;
	public float uvSpeed;
	public float uvPow;
	float uvOffset;

	[SpaceAttribute(10)]
	public AnimationCurve fade;
	public AnimationCurve tex;

	[SpaceAttribute(20)]
	public bool liveUpdate;

	readonly List<Vector3> vertices = new List<Vector3>();
	readonly List<Color32> colors = new List<Color32>();
	readonly List<Vector2> uvs = new List<Vector2>();

	readonly List<int> triangles = new List<int>();

	MeshFilter mF;
	Mesh mesh;
	
	int count = 0;

	/// <summary>
	/// Holds pointsCount at 2 or more so the divisor pointsCount - 1 stays nonzero, and holds both
	/// exponents at 1 or more.
	/// </summary>
	void OnValidate()
	{
		pointsCount = Mathf.Max(pointsCount, 2);
		radPow = Mathf.Max(radPow, 1);
		widthPow = Mathf.Max(widthPow, 1);
	}

	void Awake()
	{
		mF = GetComponent<MeshFilter>();
		mF.mesh = mesh = new Mesh();

		UpdateGeometry();
	}

	void Update()
	{
		if (liveUpdate)
		{
			UpdateGeometry();
		}

		Vector3 forward = Vector3.forward;

		uvOffset += Time.deltaTime * uvSpeed;

		colors.Clear();
		uvs.Clear();
		for (int i = 0; i < pointsCount; i++)
		{
			float lerp0 = i / (pointsCount - 1f);

			// finish is the faded fraction of the tail: with finish 0.25, lerp0 from 0.75 to 1
			// maps f from 0 to 1 for the fade curve.
			float fade0 = 1f - finish;
			float invFade = 1f / finish;
			float f = Mathf.Clamp01((lerp0 - fade0) * invFade);
			// With finish 0 the last point computes 0 × infinity, which gives NaN, so it is set to
			// 0.
			if (float.IsNaN(f))
			{
				f = 0;
			}

			// The red channel carries the tex curve and alpha carries the fade, each scaled to a
			// 0–255 byte.
			byte alpha = (byte)(fade.Evaluate(f) * this.alpha * 255);
			byte tex = (byte)(this.tex.Evaluate(lerp0) * 255);
			colors.Add(new Color32(tex, 255, 255, alpha));
			colors.Add(new Color32(tex, 255, 255, alpha));
			colors.Add(new Color32(tex, 255, 255, alpha));

			// V scrolls with uvOffset and is stretched along the length by uvPow and uvSpread; U
			// is 0, 0.5 and 1 across the three vertices.
			float uv = Mathf.Pow(lerp0, uvPow) * uvSpread + uvOffset;
			uvs.Add(new Vector2(0, uv));
			uvs.Add(new Vector2(0.5f, uv));
			uvs.Add(new Vector2(1, uv));
		}
		mesh.SetColors(colors);
		mesh.SetUVs(0, uvs);

		angle += Time.deltaTime * turnSpeed;
		transform.localRotation = Quaternion.AngleAxis(angle + offset, forward);
	}

	void UpdateGeometry()
	{
		Vector3 forward = Vector3.forward;
		Vector3 up = Vector3.up;

		vertices.Clear();
		for (int i = 0; i < pointsCount; i++)
		{
			float lerp = i / (pointsCount - 1f);

			float lerp2 = Mathf.Pow(lerp, widthPow);

			float angle = twist * lerp;
			float width = this.width * lerp2;
			float rad = radius * Mathf.Pow(lerp, radPow);

			Quaternion q = Quaternion.AngleAxis(angle, forward);
			Vector3 zPos = forward * lerp * depth;
			vertices.Add((q * up * (rad - width)) + zPos);
			vertices.Add((q * up * rad) + zPos);
			vertices.Add((q * up * (rad + width)) + zPos);
		}

		triangles.Clear();
		// m is the vertex count, and R wraps the indices, so the last ring's quads join back to
		// the first ring.
		int m = pointsCount * 3;
		// Each step adds four triangles, forming two quads between this ring and the next: the
		// inner half and the outer half.
		for (int i = 0; i < m; i += 3)
		{
			triangles.Add(R(i + 0, m));
			triangles.Add(R(i + 3, m));
			triangles.Add(R(i + 1, m));

			triangles.Add(R(i + 3, m));
			triangles.Add(R(i + 4, m));
			triangles.Add(R(i + 1, m));

			triangles.Add(R(i + 1, m));
			triangles.Add(R(i + 4, m));
			triangles.Add(R(i + 2, m));

			triangles.Add(R(i + 4, m));
			triangles.Add(R(i + 5, m));
			triangles.Add(R(i + 2, m));
		}

		mesh.SetVertices(vertices);
		mesh.SetTriangles(triangles, 0);
		mesh.RecalculateBounds();
	}

	static int R(int value, int max)
	{
		return (int)Mathf.Repeat(value, max);
	}

	/// <summary>
	/// alpha scales the fade of every vertex, and finish sets the faded fraction of the tail.
	/// </summary>
	public void SetAlphaFinish(float alpha, float finish)
	{
		this.alpha = alpha;
		this.finish = finish;
	}
}
