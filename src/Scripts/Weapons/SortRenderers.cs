/*
 * Turns an object's horizontal distance from a reference point into a renderer sorting order
 * across the short range. The distances to the min and max markers set the near and far bounds.
 * These bounds and the exponent are cached in static fields on first use. CalculateSortingOrder
 * then sets every SpriteRenderer under this object's parent, adds each SpriteSortHelp offset, and
 * passes an order to each MeshSortHelp.
 */
using UnityEngine;

public class SortRenderers :QuameVioSingleton<SortRenderers> {
	public Transform min = null;
	public Transform max = null;
	[Range(0f,4f)]
	[Space(10)]
	public float sortExp = 1f;
	[Space(10)]
	public Transform zero = null;

	/// <summary>
	/// Static cache shared with the static GetSortOrder; it is filled by DistanceCalc from the Inst
	/// instance.
	/// </summary>
	static Vector3 ZeroPos = Vector3.zero;
	static float SortExp = 1f;
	public bool sortOnEnable = false;

	static float minDistance;
	static float maxDistance;

	/// <summary>
	/// Guards the cache. Awake clears it so that a new instance recomputes the bounds from its own
	/// markers.
	/// </summary>
	static bool setup = false;

	void Awake() {
		setup = false;
		if(sortOnEnable)
			CalculateSortingOrder();
		else
			DistanceCalc();

		// The markers only provide positions, so they are hidden once the distances have been
		// read.
		min.gameObject.SetActive(false);
		max.gameObject.SetActive(false);
	}

	static void DistanceCalc() {
		if(setup)
			return;
		setup = true;
		// The reference point is flattened to y = 0 because GetSortOrder also drops the y of the
		// positions it sorts; with no zero set, the world origin is used.
		ZeroPos = (Inst.zero != null ? ZeroPos = Vector3.ProjectOnPlane(Inst.zero.position,Vector3.up) : Vector3.zero);
		SortExp = Inst.sortExp;
		minDistance = (Inst.min.position - ZeroPos).magnitude;
		maxDistance = (Inst.max.position - ZeroPos).magnitude;
	}

	public void CalculateSortingOrder() {
		// The order of steps matters: sprite orders are set first, because AdjustSortOrder adds
		// its offset to whatever order the sprite already has.
		DistanceCalc();

		//sprite renderers
		SpriteRenderer[] spriteRends = transform.parent.GetComponentsInChildren<SpriteRenderer>();
		Debug.LogFormat("Found {0} SpriteRenderer",spriteRends.Length);
		for(int i=0;i<spriteRends.Length;i++) {
			spriteRends[i].sortingOrder = GetSortOrder(spriteRends[i].transform.position);
		}

		//sprite sort helper
		SpriteSortHelp[] spriteSorters = transform.parent.GetComponentsInChildren<SpriteSortHelp>();
		Debug.LogFormat("Found {0} SpriteSortHelper",spriteSorters.Length);
		for(int i=0;i<spriteSorters.Length;i++) {
			spriteSorters[i].AdjustSortOrder();
		}
		//mesh sort helper
		MeshSortHelp[] meshSorters = transform.parent.GetComponentsInChildren<MeshSortHelp>();
		Debug.LogFormat("Found {0} MeshSortHelper",meshSorters.Length);
		for(int i=0;i<meshSorters.Length;i++) {
			meshSorters[i].SetSortOrder( GetSortOrder(meshSorters[i].transform.position));
		}
	}

	public static int GetSortOrder(Vector3 pos) {
		if(!setup)
			DistanceCalc();

		float zeroDist = (new Vector3(pos.x,0f,pos.z) - ZeroPos).magnitude;
		// InverseLerp(max, min, d) gives 0 at the max distance and 1 at the min distance, clamped.
		// The exponent then bends the curve: at t = 0.5 with an exponent of 2, the result is 1 −
		// 0.5² = 0.75.
		float percentage = (1f-Mathf.Pow(1f-Mathf.InverseLerp(maxDistance,minDistance,zeroDist),SortExp));

		// A value of 0.75 maps to −32768 + 65535 × 0.75 ≈ 16383, so nearer objects get higher
		// orders and are drawn on top.
		return Mathf.RoundToInt(Mathf.Lerp(short.MinValue, short.MaxValue, percentage));
	}

	public static void SortThis(GameObject gameObject) {
		// Expects a SpriteRenderer on the given object.
		gameObject.GetComponent<SpriteRenderer>().sortingOrder = GetSortOrder( gameObject.transform.position);
	}

	/// <summary>
	/// Fixed base order used when no SortRenderers is present: 50 when there is no RoomManager
	/// instance or the active room is the night clock shop, otherwise 0.
	/// </summary>
	public static int RoomOffset {
		get {
			if(RoomManager.Inst == null) return 50;
			switch(RoomManager.ActiveRoom) {
				case Room.Name._02_Clockshop_Night: return 50;
			}
			return 0;
		}
	}

}
