/*
 * A door that stays locked until HasSecretKey is set. Before that, a tap only plays the locked
 * sound; after it, a tap opens the door and swaps this collider for the shop door's. IsOpen is
 * static, so Awake and the OnEnabled hook restore the opened state whenever this object is set up
 * again.
 */
using UnityEngine;

public class ClockShopOpening : TapUpCollider
{
    public static bool HasSecretKey;
    public static bool IsOpen;

    [Space(10)]
    public Collider shopDoor;

    private void Awake()
    {
        shopDoor.enabled = IsOpen;
    }

    protected override void OnEnabled()
    {
        if (IsOpen) myCollider.enabled = false;
    }

    protected override void TapReaction()
    {
        if (!HasSecretKey)
        {
            Singleton<AudioManager>.Instance.TriggerEvent("door_wood_locked", gameObject);
            return;
        }

        Singleton<AudioManager>.Instance.TriggerEvent("_01house_opening_door", gameObject);
        IsOpen = true;
        myCollider.enabled = false;
        shopDoor.enabled = true;
    }
}
