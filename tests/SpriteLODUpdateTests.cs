/*
 * Checks that placing a tree with TreeAnim.SetActive updates each SpriteLODUpdate in its
 * spriteLods, so the crown's SpriteRenderer shows the lodSprites entry for the tree's distance.
 * The hub art and tree animator are built first with empty arrays.
 */
using UnityEngine;
using Xunit;

public class SpriteLODUpdateTests : GameTest
{
    /// <summary>
    /// Each call makes a separate 4x4 sprite, so Assert.Same can tell the three LOD entries apart.
    /// </summary>
    static Sprite NewSprite() { return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)); }

    [Fact]
    public void J131_APlacedTreeShowsTheSpriteOfTheHubsLODLevelForItsDistance()
    {
        var hub = Make("HubArt");
        // Components are added while the object is inactive, so their fields are filled before
        // Unity wakes them on SetActive(true).
        hub.SetActive(false);
        var art = hub.AddComponent<HubArtControll>();
        art.materials = new Material[0];
        art.hillTextures = new Texture2D[0];
        hub.SetActive(true);
        var trees = Make("Trees");
        trees.SetActive(false);
        var animator = trees.AddComponent<TreeAnimator>();
        animator.treeTypes = new Sprite[0];
        animator.prefabs = new GameObject[0];
        trees.SetActive(true);

        var tree = Add<TreeAnim>("tree");
        tree.faceCenter = tree.gameObject.AddComponent<FaceCenter>();
        tree.sortHelper = new SpriteSortHelp[0];
        var lod = Add<SpriteRenderer>("crown", default, tree.transform).gameObject.AddComponent<SpriteLODUpdate>();
        lod.lodSprites = new[] { NewSprite(), NewSprite(), NewSprite() };
        tree.spriteLods = new[] { lod };

        var sprite = lod.GetComponent<SpriteRenderer>();
        // Positions 100, 200 and 300 units from the origin, on x or z, must select lodSprites 0, 1
        // and 2 in turn.
        tree.SetActive(new Vector3(100, 0, 0), 0);
        Assert.Same(lod.lodSprites[0], sprite.sprite);
        tree.SetActive(new Vector3(0, 0, 200), 0);
        Assert.Same(lod.lodSprites[1], sprite.sprite);
        tree.SetActive(new Vector3(300, 0, 0), 0);
        Assert.Same(lod.lodSprites[2], sprite.sprite);
    }
}
