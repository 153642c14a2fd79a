/*
 * Builds an empty mesh and ignores redraw requests, so this UI Graphic keeps a rect but draws
 * nothing.
 */
using UnityEngine.UI;

public class NonDrawingGraphic : Graphic
{
    public override void SetMaterialDirty() { }
    public override void SetVerticesDirty() { }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
    }
}
