/*
 * Per-sprite sort helper. Without update, it only adds orderOffset when SortRenderers runs; with
 * update, it recomputes the sprite's order from its position every LateUpdate. It runs in edit
 * mode, but OnEnable returns early outside play mode.
 */
using UnityEngine;
using UnityEngine.Profiling;

[ExecuteInEditMode]
public class SpriteSortHelp : MonoBehaviour {
	public int orderOffset = 0;
	public bool update = false;
	SpriteRenderer sR;
	bool foundSortMaster = false;

    public void AdjustSortOrder() {
		SpriteRenderer spriteRend = GetComponent<SpriteRenderer>();
		if(spriteRend != null)
			spriteRend.sortingOrder += orderOffset;
    }

    private void Awake() {
		sR = GetComponent<SpriteRenderer>();
    }

    private void OnEnable() {
		
		if(!Application.isPlaying) return;
		
		// In play with no SortRenderers in the scene, dynamic sorting is turned off and the sprite
		// gets the room's base order plus its offset instead.
		if(update && FindObjectOfType<SortRenderers>()==null) {
			update = false;
			sR.sortingOrder = SortRenderers.RoomOffset + orderOffset;
		} 
		
		// Helpers that do not update disable themselves, so LateUpdate stops running for them.
		if(!update) { 
			this.enabled=false; 
		}
	}

	private void LateUpdate() {
		if(update && sR!=null) {
			sR.sortingOrder = (SortRenderers.GetSortOrder(this.transform.position) + orderOffset);
		}
	}

	public void ForceSort() {
		// May run before Awake, so the renderer is fetched here when it is still missing.
		if(sR==null) sR = GetComponent<SpriteRenderer>();
		if(sR != null)
			sR.sortingOrder = (SortRenderers.GetSortOrder(this.transform.position) + orderOffset);
	}
}
