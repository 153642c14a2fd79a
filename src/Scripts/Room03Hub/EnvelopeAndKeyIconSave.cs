/*
 * On Awake, restores the icons. The envelope shows if received and not yet sent, and hides once
 * sent. The key shows once the secret key is held.
 */
using UnityEngine;

public class EnvelopeAndKeyIconSave : MonoBehaviour
{
    public GameObject envelopeIcon;
    public GameObject keyIcon;

    private void Awake()
    {
        if(ClickPostBox.GotEnvelope && !ClickPostBox.SendEnvelope)
        {
            envelopeIcon.SetActive(true);
        }
        if (ClickPostBox.SendEnvelope)
        {
            envelopeIcon.SetActive(false);
        }
        if(ClockShopOpening.HasSecretKey)
        {
            keyIcon.SetActive(true);
        }
    }
}
