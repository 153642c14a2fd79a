/*
 * Marker object that hides itself at Start and, when SortRenderers asks, writes a sorting order
 * onto its parent's MeshRenderer.
 */
using UnityEngine;

public class MeshSortHelp : MonoBehaviour {

	public void Start() {
		this.gameObject.SetActive(false);
	}

	public void SetSortOrder(int sortOrder) {
		// With no parent, or no MeshRenderer on the parent, the call does nothing.
		if (this.transform.parent == null) return;
		var meshRend = this.transform.parent.GetComponent<MeshRenderer>();
		if (meshRend != null) meshRend.sortingOrder = sortOrder;
	}
}
