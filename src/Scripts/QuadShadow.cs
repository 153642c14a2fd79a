/*
 * Builds a four-vertex quad mesh at runtime and reshapes it every frame into a parallelogram. Its
 * top and bottom edges are quadSize.x long and rotated by angle about z, and its height is
 * quadSize.y, centered on the origin. When angledThing is set, angle comes from that object's
 * local y rotation, and the renderer is switched off when angle is near zero.
 */
using UnityEngine;

public class QuadShadow : MonoBehaviour
{
	public Vector2 quadSize;

	[Range(-90f, 90f)]
	public float angle;

	MeshFilter meshFilter;
	MeshRenderer meshRenderer;
	Mesh mesh;
	Vector3[] vertices;

	[Space(10)]
	public Transform angledThing;

	private void Awake()
	{
		vertices = new Vector3[4];
		meshRenderer = GetComponent<MeshRenderer>();
		meshFilter = GetComponent<MeshFilter>();

		mesh = new Mesh();
		mesh.vertices = vertices;
		// Two triangles sharing the diagonal from vertex 1 to vertex 3.
		mesh.triangles = new int[]
		{
			0, 1, 3, 1, 2, 3
		};

		meshFilter.mesh = mesh;
	}

	private void OnDestroy()
	{
		if (mesh != null)
			Destroy(mesh);
	}

	private void Update()
	{
		if (angledThing != null)
			angle = Mathf.Lerp(90f, -90f, Mathf.InverseLerp(0f, 180f, angledThing.localEulerAngles.y));

		bool visible = !Mathf.Approximately(angle, 0f);
		if (visible && !meshRenderer.enabled)
			meshRenderer.enabled = true;
		if (!visible && meshRenderer.enabled)
			meshRenderer.enabled = false;

		bool right = angle > 0f;

		// Rotating the downward vector by angle about z: at 90 it points along +x, and at 0 it
		// points straight down, which flattens the quad into a line.
		Vector3 bottomSide = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.down * quadSize.x;
		Vector3 topPoint = Vector3.up * quadSize.y / 2f;
		Vector3 bottomPoint = Vector3.up * quadSize.y / -2f;

		// Vertex order is swapped by sign so the winding, and with it the facing side, stays the
		// same whichever way the quad leans.
		vertices[0] = right ? topPoint : topPoint + bottomSide;
		vertices[1] = right ? topPoint + bottomSide : topPoint;
		vertices[2] = right ? bottomPoint + bottomSide : bottomPoint;
		vertices[3] = right ? bottomPoint : bottomPoint + bottomSide;

		mesh.vertices = vertices;
		mesh.RecalculateBounds();
	}
}
