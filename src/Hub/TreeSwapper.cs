/*
 * Cycles a tree sprite to the next one in treeSprites, wrapping from the last back to the first. A
 * sprite that is not in the list is handled as if it were the first entry.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TreeSwapper : QuameVioSingleton<TreeSwapper> {
    public Sprite[] treeSprites;

    public static Sprite GetNextSprite(Sprite sprite) {
        int spriteIndex = 0;
        for (int t = 0; t < QuameVioSingleton<TreeSwapper>.Inst.treeSprites.Length; t++) {
            if (sprite == QuameVioSingleton<TreeSwapper>.Inst.treeSprites[t]) {
                spriteIndex = t;
                break;
            }
        }
        spriteIndex = (int)Mathf.Repeat(spriteIndex + 1, QuameVioSingleton<TreeSwapper>.Inst.treeSprites.Length);
        return QuameVioSingleton<TreeSwapper>.Inst.treeSprites[spriteIndex];
    }
}
