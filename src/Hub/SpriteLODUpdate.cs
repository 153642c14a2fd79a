using UnityEngine;

// Shows the sprite of the level of detail that SpriteLOD.LODControll gives for this position (0, 1 or 2).
public class SpriteLODUpdate : MonoBehaviour {
    public Sprite[] lodSprites;
    SpriteRenderer sR;

    public void UpdateSprite() {
        // Looked up on first use, so UpdateSprite can be called from outside before this component
        // has done anything itself.
        if (sR == null) sR = GetComponent<SpriteRenderer>();
        sR.sprite = lodSprites[SpriteLOD.LODControll.GetLODLevel(transform.position)];
    }
}
