/*
 * A letter that is hidden at load once the envelope is held; tapping it plays a parchment sound
 * and shows it to the camera, and on release hides it, shows the envelope icon and saves.
 */
using UnityEngine;

public class ClickLetter : TapUpCollider
{
    public LocalUIShow localUIShow;
    public GameObject envelopeIcon;

    private void Awake()
    {
        if (ClickPostBox.GotEnvelope) gameObject.SetActive(false);
    }

    protected override void TapReaction()
    {
        Singleton<AudioManager>.Instance.TriggerEvent("parchment", gameObject);
        LocalUIAnchor.ShowAndTake(localUIShow, () =>
        {
            gameObject.SetActive(false);
            envelopeIcon.SetActive(true);
            ClickPostBox.GotEnvelope = true;

            SaveSystem.Save();
        });
    }
}
