/*
 * Bends every child mesh of this object in this object's local space: it scales each vertex per
 * axis and then shears it, lifting y by yOffset times z. Awake collects the children's
 * MeshRenderers, takes per-instance meshes through MeshFilter.mesh and copies their original
 * vertices. OnDestroy destroys those mesh instances. LateUpdate rebuilds every vertex from the
 * originals, so the warp is never compounded. ToFlatPos and ToWorldPos apply the same mapping and
 * its inverse to single points, so other objects can be placed to match the bent meshes.
 */
using UnityEngine;

public class MeshFlattener : MonoBehaviour
{
	/// <summary>
	/// Awake overwrites this with the transforms of every child MeshRenderer, so inspector values
	/// are replaced.
	/// </summary>
	public Transform[] meshTransform;
	private Mesh[] meshes;

	private Vector3[][] defaultVertices;
	private Vector3[][] warpVertices;

	private Quaternion[] checkRots;
	private Vector3[] checkPos;

	public Vector3 scale;
	public float yOffset;

	private Vector3 checkScale;
	private float checkOffset;


	private void Awake()
	{
		MeshRenderer[] allMRenderers = GetComponentsInChildren<MeshRenderer>();
		meshTransform = new Transform[allMRenderers.Length];
		for (int i = 0; i < meshTransform.Length; i++)
		{
			meshTransform[i] = allMRenderers[i].transform;
		}

		meshes = new Mesh[meshTransform.Length];
		defaultVertices = new Vector3[meshTransform.Length][];
		warpVertices = new Vector3[meshTransform.Length][];

		checkRots = new Quaternion[meshTransform.Length];
		checkPos = new Vector3[meshTransform.Length];

		for (int i = 0; i < meshTransform.Length; i++)
		{
			meshes[i] = meshTransform[i].GetComponent<MeshFilter>().mesh;
			// defaultVertices keeps the unwarped positions that each frame starts from;
			// warpVertices is a separate array reused as the output buffer.
			defaultVertices[i] = meshes[i].vertices;
			warpVertices[i] = meshes[i].vertices;

			checkRots[i] = meshTransform[i].rotation;
			checkPos[i] = meshTransform[i].position;
		}
	}

	private void OnEnable()
	{
		// causes the meshes to be updated
		checkScale = Vector3.zero;
		checkOffset = float.MaxValue;
	}

	private void OnDestroy()
	{
		for (int i = 0; i < meshes.Length; i++)
			Destroy(meshes[i]);
	}

	private void LateUpdate()
	{
		bool needsToWarp = checkScale != scale ||
			!Mathf.Approximately(checkOffset, yOffset);

		checkScale = scale;
		checkOffset = yOffset;
		for (int i = 0; i < meshTransform.Length; i++)
		{
			bool shouldWarp = needsToWarp;

			if (!shouldWarp)
			{
				Quaternion currRot = meshTransform[i].rotation;
				Vector3 currPos = meshTransform[i].position;
				shouldWarp = checkRots[i] != currRot || checkPos[i] != currPos;

				checkRots[i] = currRot;
				checkPos[i] = currPos;
			}

			for (int j = 0; j < defaultVertices[i].Length; j++)
			{
				// Converts the vertex from mesh-local space to world space and then into this
				// object's local space, so scale and shear act along this object's axes.
				warpVertices[i][j] = transform.InverseTransformPoint(meshTransform[i].TransformPoint(defaultVertices[i][j]));

				warpVertices[i][j] = new Vector3(
					warpVertices[i][j].x * scale.x,
					warpVertices[i][j].y * scale.y,
					warpVertices[i][j].z * scale.z);

				// Shear: with yOffset 0.5 and a scaled z of 2, the vertex rises by 1 along local
				// y.
				warpVertices[i][j] += yOffset * warpVertices[i][j].z * Vector3.up;

				// Converts back into the mesh's own local space, because mesh vertices are stored
				// relative to that mesh's transform.
				warpVertices[i][j] = meshTransform[i].InverseTransformPoint(transform.TransformPoint(warpVertices[i][j]));
			}

			meshes[i].vertices = warpVertices[i];
			meshes[i].RecalculateBounds();
		}
	}

	public Vector3 FlattenTransfrom(Transform transformThis)
	{
		return ToFlatPos(transformThis.position);
	}

	public Vector3 ToFlatPos(Vector3 pos)
	{
		pos = transform.InverseTransformPoint(pos);

		pos = new Vector3(
			pos.x * scale.x, 
			pos.y * scale.y, 
			pos.z * scale.z);

		pos += yOffset * pos.z * Vector3.up;

		pos = transform.TransformPoint(pos);

		return pos;
	}

	/// <summary>
	/// Undoes ToFlatPos in reverse order, shear first and then scale. The shear is removed with the
	/// scaled z, which is the same z the shear used because shearing changes only y. Every scale
	/// component must be nonzero.
	/// </summary>
	public Vector3 ToWorldPos(Vector3 pos)
	{
		pos = transform.InverseTransformPoint(pos);
		
		pos -= yOffset * pos.z * Vector3.up;

		pos = new Vector3(
			pos.x / scale.x,
			pos.y / scale.y,
			pos.z / scale.z);

		pos = transform.TransformPoint(pos);

		return pos;
	}
}
