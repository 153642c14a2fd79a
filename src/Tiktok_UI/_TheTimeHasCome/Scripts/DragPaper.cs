/*
 * A tap shows the configured item in the UI item display.
 */
using UnityEngine;

public class DragPaper : TapUpCollider
{
    public UIItemDisplay.Complex_UIItem item;

    protected override void TapReaction()
    {
        UIItemDisplay.Show(item);
    }
}
