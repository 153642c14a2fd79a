/*
 * Checks the Level2 clock-shop key in two steps: picking up the secret key, then using it on the
 * shop's lock. Tapping the key raises it in the local item view, where after a second it sits at
 * (0, 0, -7) but is not yet owned. A tap elsewhere puts it away, hides the key, shows its icon and
 * sets the saved flag. Without that flag the lock posts a locked-door sound; with it the lock
 * opens and enables the door collider.
 */
using UnityEngine;
using Xunit;

public class ItemTests : GameTest
{
    public ItemTests() : base("Level2") { }

    [Fact]
    public void J075_SecretKeyIsShownThenTakenAndSaved()
    {
        SaveSystem.Load(true);
        MainMenu.Load = true;
        SisterSet.SetAmalie();
        MainCamera();
        Add<Controll>("Controll");
        var keyIcon = Make("keyIcon");
        keyIcon.SetActive(false);
        var keyCollider = Add<BoxCollider>("key", new Vector3(1, 0, 0));
        var key = keyCollider.gameObject.AddComponent<ClockShopKey>();
        key.keyIcon = keyIcon;
        key.localUIShow = keyCollider.gameObject.AddComponent<LocalUIShow>();
        UnityHost.Frame();

        UnityHost.Tap(ScreenOf(keyCollider.transform.position));
        Assert.True(LocalUIAnchor.ItemVisible);
        UnityHost.Seconds(1f);
        Assert.Equal(new Vector3(0, 0, -7), keyCollider.transform.position);
        Assert.False(ClockShopOpening.HasSecretKey);

        UnityHost.Tap(new Vector2(100, 100));
        Assert.False(LocalUIAnchor.ItemVisible);
        Assert.False(keyCollider.gameObject.activeSelf);
        Assert.True(keyIcon.activeSelf);

        // Clearing the flag first means only the save file can bring it back.
        ClockShopOpening.HasSecretKey = false;
        SaveSystem.Load();
        Assert.True(ClockShopOpening.HasSecretKey);
    }

    [Fact]
    public void J075_TheKeyOpensTheClockShop()
    {
        SaveSystem.Load(true);
        MainCamera();
        Add<Controll>("Controll");
        var shopDoor = Add<BoxCollider>("shopDoor", new Vector3(0, 0, 1));
        var lockCollider = Add<BoxCollider>("lock");
        // Inactive while ClockShopOpening is added, so Unity defers any Awake and OnEnable until
        // shopDoor has been set.
        lockCollider.gameObject.SetActive(false);
        lockCollider.gameObject.AddComponent<ClockShopOpening>().shopDoor = shopDoor;
        lockCollider.gameObject.SetActive(true);
        UnityHost.Frame();
        Assert.False(shopDoor.enabled);

        UnityHost.Tap(ScreenOf(Vector3.zero));
        Assert.Contains(AkSoundEngine.PostedEvents, e => e.name == "door_wood_locked");
        Assert.False(ClockShopOpening.IsOpen);

        ClockShopOpening.HasSecretKey = true;
        UnityHost.Tap(ScreenOf(Vector3.zero));
        Assert.True(ClockShopOpening.IsOpen);
        Assert.True(shopDoor.enabled);
    }
}
