/*
 * At Start, stacks height copies of the extend prefab upward from this object, evenly spaced in
 * its local space. They are kept in a list so they can be destroyed later.
 */
using System.Collections.Generic;
using UnityEngine;

public class TowerTest : MonoBehaviour
{
	public Transform extend;

	public int height;

	private List<Transform> extendList = new List<Transform>();

	private float extendHeight = 12.900002f;

	private void Start()
	{
		CreateExtends();
	}

	private void CreateExtends()
	{
		for (int i = 0; i < extendList.Count; i++)
		{
			Object.Destroy(extendList[i].gameObject);
		}
		extendList.Clear();
		for (int j = 0; j < height; j++)
		{
			// Copy j sits at local height 19.54 + 12.9 * j; for example, j = 2 lands at about
			// 45.34.
			extendList.Add(Object.Instantiate(extend, base.transform.TransformPoint(Vector3.up * (19.54f + extendHeight * j)), extend.rotation).transform);
		}
	}

	public void DestroyExtends()
	{
		for (int i = 0; i < extendList.Count; i++)
		{
			Object.Destroy(extendList[i].gameObject);
		}
	}
}
