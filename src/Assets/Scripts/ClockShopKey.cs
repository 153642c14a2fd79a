/*
 * Lets the player pick up the secret key once. Awake hides it if ClockShopOpening.HasSecretKey is
 * set, and the take callback hides it, shows the key icon, sets the flag and saves.
 */
using UnityEngine;

public class ClockShopKey : TapUpCollider
{
    public LocalUIShow localUIShow;
    public GameObject keyIcon;

    private void Awake() 
    {
        if (ClockShopOpening.HasSecretKey) gameObject.SetActive(false);
    }

    protected override void TapReaction()
    {
        Singleton<AudioManager>.Instance.TriggerEvent(SisterSet.Amalie ? "intr_press_ama" : "intr_press_lar", gameObject);
        LocalUIAnchor.ShowAndTake(localUIShow, () => 
        {
            gameObject.SetActive(false);
            keyIcon.SetActive(true);
            ClockShopOpening.HasSecretKey = true;

            SaveSystem.Save();
        });
    }
}
