/*
 * Abstract base for items that UIItemDisplay shows: each carries an out pose and an in pose that
 * the display animates between, an optional sound, and a FadeGroup that is hidden while the item
 * is up. Subclasses decide how visibility, size and readiness to dismiss are computed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class UIItem
{
    [System.Serializable]
    public struct ItemPose
    {
        public Vector2 pos;
        public float rot;
        public float scale;
    }

    public ItemPose InPose;
    public ItemPose OutPose;

    [Space(15)]
    public string soundID;
    public FadeGroup hideThis;

    public static bool AnyItemVisible { get { return UIItemDisplay.IsVisible || LocalUIAnchor.ItemVisible; } }
    public static bool SwipingAllowed { get { return !LocalUIAnchor.ItemVisible && UIItemDisplay.AllowsSwiping; } }
    public abstract void SetActive(bool active);
    public abstract void SetVisibility(float vis);

    public virtual bool ClickedCanFade() { return true; }
    public virtual bool NotClickedCanFade() { return false; }

    public abstract bool ReadyToClickAway { get; }
    public abstract Vector2 GetSize();
}
