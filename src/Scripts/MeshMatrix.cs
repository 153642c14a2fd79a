/*
 * Applies one fixed deformation matrix, a per-axis scale plus a skew that adds skew times z to y,
 * to child meshes and to single points. Unlike MeshFlattener, it builds all the matrices once in
 * Awake, so later changes to scale, skew or this object's placement are not picked up. Awake
 * collects every child MeshRenderer, including inactive ones, except those tagged "Finish".
 * LateUpdate rewrites only the meshes whose transform reports hasChanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshMatrix : MonoBehaviour
{
	Transform[] meshTransform;
	Mesh[] meshes;

	Vector3[][] defaultVertices;
	Vector3[][] warpVertices;

	public Vector3 scale = Vector3.one;
	public float skew = 0f;

	Matrix4x4 deform;
	Matrix4x4 inverseDeform;
	Matrix4x4 toDeformLocal;
	Matrix4x4 fromDeformLocal;

	private void Awake()
	{
		MeshRenderer[] allMRenderers = GetComponentsInChildren<MeshRenderer>(true);
		List<MeshRenderer> spriteMeshes = new List<MeshRenderer>();
		for (int i = 0; i < allMRenderers.Length; i++)
		{
			if (allMRenderers[i].gameObject.CompareTag("Finish"))
				continue;

			spriteMeshes.Add(allMRenderers[i]);
		}

		meshTransform = new Transform[spriteMeshes.Count];
		for (int i = 0; i < meshTransform.Length; i++)
		{
			meshTransform[i] = spriteMeshes[i].transform;
		}

		meshes = new Mesh[meshTransform.Length];
		defaultVertices = new Vector3[meshTransform.Length][];
		warpVertices = new Vector3[meshTransform.Length][];

		for (int i = 0; i < meshTransform.Length; i++)
		{
			meshes[i] = meshTransform[i].GetComponent<MeshFilter>().mesh;
			defaultVertices[i] = meshes[i].vertices;
			warpVertices[i] = meshes[i].vertices;
		}

		// SetTRS sets every element from the scale, so the default all-zero matrix is fully
		// replaced before m12 is set.
		deform.SetTRS(Vector3.zero, Quaternion.identity, scale);
		// m12 is row 1, column 2, so y' = scale.y * y + skew * z; a skew of 0.5 and a z of 2 add 1
		// to y.
		deform.m12 = skew;
		inverseDeform = deform.inverse;
		toDeformLocal = transform.worldToLocalMatrix;
		// toDeformLocal is world-to-local for this object and fromDeformLocal is its inverse,
		// which takes points back to world space.
		fromDeformLocal = toDeformLocal.inverse;
	}

	private void LateUpdate()
	{
		for (int i = 0; i < meshTransform.Length; i++)
		{
			// hasChanged is never cleared here, so a mesh keeps being rewritten every frame once
			// its flag is set.
			if (!meshTransform[i].hasChanged)
				continue;

			// Despite the name, toLocal holds the mesh's local-to-world matrix, and fromLocal
			// holds the world-to-local matrix.
			Matrix4x4 toLocal = meshTransform[i].localToWorldMatrix;
			Matrix4x4 fromLocal = meshTransform[i].worldToLocalMatrix;

			for (int j = 0; j < defaultVertices[i].Length; j++)
			{
				warpVertices[i][j] = toDeformLocal.MultiplyPoint3x4(toLocal.MultiplyPoint3x4(defaultVertices[i][j]));
				warpVertices[i][j] = deform.MultiplyPoint3x4(warpVertices[i][j]);
				warpVertices[i][j] = fromLocal.MultiplyPoint3x4(fromDeformLocal.MultiplyPoint3x4(warpVertices[i][j]));
			}

			meshes[i].vertices = warpVertices[i];
			meshes[i].RecalculateBounds();
		}
	}

	public Vector3 ToFlatPos(Vector3 pos)
	{
		Vector3 flatPos = toDeformLocal.MultiplyPoint3x4(pos);
		flatPos = deform.MultiplyPoint3x4(flatPos);
		flatPos = fromDeformLocal.MultiplyPoint3x4(flatPos);

		return flatPos;
	}

	public Vector3 ToWorldPos(Vector3 pos)
	{
		Vector3 worldPos = toDeformLocal.MultiplyPoint3x4(pos);
		// Same chain as ToFlatPos but with the inverted deformation, so ToWorldPos(ToFlatPos(p))
		// returns p.
		worldPos = inverseDeform.MultiplyPoint3x4(worldPos);
		worldPos = fromDeformLocal.MultiplyPoint3x4(worldPos);

		return worldPos;
	}
}
