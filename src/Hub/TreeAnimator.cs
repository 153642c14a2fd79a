/*
 * Replaces the hub's static pine sprites with a pool of animated TreeAnim instances, placed only
 * in the wedges near the clock's minute hand. Awake builds 100 pooled trees per tree type. For
 * each active pine it stores the position, type and angular offset in that wedge's TreeSegment,
 * then hides the original sprite. Each LateUpdate fills segments entering the visible band from
 * the pool, returns the trees of segments leaving it, and advances a shared wind force and
 * animation time that drive every active tree. Dead-tree sprites stay static and are only rescaled
 * by distance.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreeAnimator : QuameVioSingleton<TreeAnimator> {
    public Sprite[] treeTypes;
    public GameObject[] prefabs;
    Transform[] deads = new Transform[0];

    [Space(10)]
    public int activeTrees;

    [Space(20), Range(0.0005f, 0.003f)]
    public float distanceFactor;
    public float distancePow;
    [Space(5)]
    public bool scaleAtDistance;

    [Space(20), Range(0.001f, 0.006f)]
    public float frontFactor;
    public float frontPow;
    [Space(5)]
    public bool scaleFront;

    [Space(20)]
    public Transform treeGroup;
    Transform[] pines = new Transform[0];
    public Transform deadTrees;

    bool setup = false;
    bool collectedTrees = false;

    HubSegmentManager segmentManager;

    static List<List<TreeAnim>> treeAnims;

    float animTime;
    float myForce;
    float momentum;

    TreeSegment[] segments;
    static bool hide = false;

    /// <summary>
    /// Returns the extra scale added to a tree's base scale, based on its ground distance to the
    /// hub center. At (300, 0, 400) the distance is 500. With distanceFactor 0.002 the distance
    /// term is 1 for any power, and the front term 1 − 500 × 0.002 = 0 drops out.
    /// </summary>
    public float GetExtraScale(Vector3 pos) {
        float treeDistance = new Vector2(pos.x, pos.z).magnitude;
        float distance = !scaleAtDistance ? 0 : Mathf.Pow(treeDistance * distanceFactor, distancePow);
        float front = !scaleFront ? 0 : Mathf.Pow(Mathf.Clamp01(1 - (treeDistance * frontFactor)), frontPow);
        return distance + front;
    }

    private void Awake()
    {
        if ( !Application.isPlaying ) return;

        segmentManager = QuameVioSingleton<HubSegmentManager>.Inst;

        CollectTrees();

        // The capacity is treeTypes.Length, so prefabs needs at least as many entries. A type with
        // no prefab keeps an empty pool.
        treeAnims = new List<List<TreeAnim>>(treeTypes.Length);
        for (int g = 0; g < treeAnims.Capacity; g++) {
            treeAnims.Add(new List<TreeAnim>(100));
            if (prefabs[g] == null) continue;

            for (int w = 0; w < treeAnims[g].Capacity; w++) {
                treeAnims[g].Add(Instantiate(prefabs[g]).GetComponent<TreeAnim>());
                treeAnims[g][w].Setup();
                treeAnims[g][w].transform.SetParent(transform);
                treeAnims[g][w].SetInActive();
            }
        }

        segments = new TreeSegment[HubSegmentManager.segmentCount];
        for (int s = 0; s < HubSegmentManager.segmentCount; s++) {
            segments[s] = new TreeSegment();
        }

        for (int t = 0; t < pines.Length; t++) {
            Transform tree = pines[t];
            // Pines that are already inactive, and pines whose type has no prefab, are left as
            // they are and never animated.
            if (!tree.gameObject.activeInHierarchy) continue;
            int treeType = GetTreeType(tree);
            if (prefabs[treeType] == null) continue;

            segments[HubSegmentManager.GetSegment(tree.transform.position)].AddTree(tree.transform.position, treeType);
            tree.transform.gameObject.SetActive(false);
        }

        for (int t = 0; t < deads.Length; t++) {
            deads[t].localScale = Vector3.one * (1 + GetExtraScale(deads[t].position));
        }

        setup = true;
    }

    void CollectTrees() {
        if (collectedTrees || treeGroup == null || deadTrees == null) return;

        pines = GetSpriteChildren(treeGroup);
        deads = GetSpriteChildren(deadTrees);

        collectedTrees = true;
    }

    static Transform[] GetSpriteChildren( Transform transform ) {
        SpriteRenderer[] sprites = transform.GetComponentsInChildren<SpriteRenderer>(true);
        Transform[] transforms = new Transform[sprites.Length];
        for ( int t = 0 ; t < sprites.Length ; t++ ) {
            transforms[t] = sprites[t].transform;
        }
        return transforms;
    }

    int GetTreeType( Transform tree ) {
        Sprite treeSprite = tree.GetComponent<SpriteRenderer>().sprite;
        for ( int t = 0 ; t < treeTypes.Length ; t++ ) {
            if ( treeTypes[t] == treeSprite ) return t;
        }
        // A sprite not listed in treeTypes is treated as type 0.
        return 0;
    }

    private void OnDisable() {
        for ( int t = 0 ; t < segments.Length ; t++ ) {
            if ( segments[t].active ) segments[t].Deactivate();
        }
    }

    public void LateUpdate() { TreeUpdate(); }

    /// <summary>
    /// Returns the first unused pooled tree of that type, or null when all of them are in use.
    /// </summary>
    static TreeAnim GetTreeAnim( int treeType ) {
        for ( int g = 0 ; g < treeAnims[treeType].Count ; g++ ) {
            if ( !treeAnims[treeType][g].active ) return treeAnims[treeType][g];
        }
        return null;
    }

    /// <summary>
    /// Hiding deactivates every segment, and TreeUpdate then does nothing while hide is set. After
    /// showing again, the visible segments are still inactive, so the next update refills them.
    /// </summary>
    public static void HideShowAll(bool hideTrees) {
        hide = hideTrees;

        if (hide) {
            for (int t = 0; t < QuameVioSingleton<TreeAnimator>.Inst.segments.Length; t++) {
                if (QuameVioSingleton<TreeAnimator>.Inst.segments[t].active) QuameVioSingleton<TreeAnimator>.Inst.segments[t].Deactivate();
            }
        }
    }

    /// <summary>
    /// In edit mode this rescales the placed sprites directly, so the distance settings can be
    /// previewed. In play mode it re-places the active trees with the new scales.
    /// </summary>
    void OnValidate() {
        frontPow = Mathf.Clamp(frontPow, 0.1f, 10);
        distancePow = Mathf.Clamp(distancePow, 0.1f, 10);
        if (!Application.isPlaying) {
            CollectTrees();

            for (int t = 0; t < deads.Length; t++) {
                deads[t].localScale = Vector3.one * (1 + GetExtraScale(deads[t].position));
            }
            for (int t = 0; t < pines.Length; t++) {
                pines[t].localScale = Vector3.one * (3 + GetExtraScale(pines[t].position));
            }
        }
        else {
            if (setup)
                TreeUpdate(true);
        }
    }

    void TreeUpdate(bool forceUpdate = false) {
        if (hide) return;

        int currentSegment = segmentManager.currentSegment;
        for ( int t = 0 ; t < segments.Length ; t++ ) {
            segments[t].UpdateSegment( HubSegmentManager.IsVisible( t, currentSegment ), animTime, forceUpdate );
        }

        // momentum eases toward a quarter of the gap between the global wind force and myForce,
        // and is then added to myForce. As a result myForce trails changes in the wind and can
        // overshoot before it settles.
        momentum = Mathf.Lerp( momentum, (WindAndForce.CurrentForce - myForce) * 0.25f, Time.deltaTime * 0.35f );
        myForce += momentum;

        // Trees animate faster in stronger wind: a force of 1 gives 1.5 times the normal speed.
        animTime += Time.deltaTime * (0.75f + Mathf.Abs( myForce ) * 0.75f);
        for ( int t = 0 ; t < HubSegmentManager.segmentCount ; t++ ) {
            if ( segments[t].active ) {
                for ( int i = 0 ; i < segments[t].anims.Count ; i++ ) {
                    segments[t].anims[i].AnimUpdate( animTime, myForce, false );
                }
            }
        }

        if ( forceUpdate ) {
            for (int t = 0; t < deads.Length; t++) {
                deads[t].localScale = Vector3.one * (1 + GetExtraScale(deads[t].position));
            }
        }
    }

    class TreeSegment {
        public bool active;

        /// <summary>
        /// These three lists run in parallel, with one entry per pine in the order AddTree was
        /// called.
        /// </summary>
        readonly List<Vector3> treePositions = new List<Vector3>(100);
        readonly List<int> treeTypes = new List<int>(100);
        readonly List<float> animOffsets = new List<float>(100);
        public readonly List<TreeAnim> anims = new List<TreeAnim>(100);

        public void AddTree( Vector3 treePos, int treeType ) {
            treePositions.Add(treePos);
            treeTypes.Add(treeType);
            Vector3 plainPos = Vector3.ProjectOnPlane(treePos, Vector3.up);

            float localAngle = Quaternion.FromToRotation(Vector3.forward, plainPos.normalized).eulerAngles.y;
            float degreesFromForward = Mathf.Repeat(localAngle, 360);
            // Stores the pine's bearing as a fraction of a turn in [0, 1). On activation it
            // becomes a phase offset of up to 2π × 40 radians, so neighbouring trees sway out of
            // step.
            animOffsets.Add(degreesFromForward / 360f);
        }

        public void UpdateSegment( bool visible, float animTime, bool forcedUpdate ) {
            if ( visible && !active ) {
                active = true;
                int l = treePositions.Count;
                for ( int g = 0 ; g < l ; g++ ) {
                    TreeAnim tree = GetTreeAnim( treeTypes[g] );
                    
                    // When the pool runs out, the remaining pines of this segment are left out.
                    // anims therefore always holds a prefix of the segment's pines, and anims[g]
                    // matches treePositions[g].
                    if ( tree == null ) break;
                    tree.SetActive( treePositions[g], animOffsets[g] * 2 * Mathf.PI * 40 );
                    tree.AnimUpdate( animTime, QuameVioSingleton<TreeAnimator>.Inst.myForce, true );

                    anims.Add( tree );
                }
            }

            if(forcedUpdate) {
                for ( int g = 0 ; g < anims.Count ; g++ ) {
                    anims[g].SetActive( treePositions[g], animOffsets[g] * 2 * Mathf.PI * 40 );
                }
            }

            if ( !visible && active ) Deactivate();
        }

        public void Deactivate() {
            active = false;
            for ( int t = 0 ; t < anims.Count ; t++ ) {
                anims[t].SetInActive();
            }
            anims.Clear();
        }
    }
}
