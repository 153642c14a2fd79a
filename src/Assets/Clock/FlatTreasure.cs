/*
 * Each LateUpdate places a ticket and, until RemoveLizard clears it, a lizard at their targets'
 * positions as mapped by flattener.ToFlatPos; OnEnable copies the flattener's scale.
 */
using UnityEngine;

public class FlatTreasure : MonoBehaviour {
    public MeshMatrix flattener;
    
    [Space(10)]
    public Transform ticketTarget;
    public Transform lizzardTarget;
    
    [Space(10)]
    public Transform ticket;
    public Transform lizzard;
    
    void OnEnable() {
        transform.localScale = flattener.scale;
    }

    void LateUpdate() {
        ticket.position = flattener.ToFlatPos(ticketTarget.position);
        if (lizzard != null) lizzard.position = flattener.ToFlatPos(lizzardTarget.position);
    }

    public void RemoveLizard() {
        // From here on the lizard is no longer repositioned.
        lizzard = null;
    }
}
