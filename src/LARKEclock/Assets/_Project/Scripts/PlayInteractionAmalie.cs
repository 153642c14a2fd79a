/*
 * Posts the inspector-set Wwise event for press, release or negative feedback on this object.
 * These names do not depend on the sister setting.
 */
using UnityEngine;

public class PlayInteractionAmalie : MonoBehaviour
{
    public string interactionP;
    public string interactionR;
    public string interactionNeg;

    public void InteractionPress()
    {
        AudioManager.Instance.TriggerEvent(interactionP, this.gameObject);
    }

    public void InteractionRelease()
    {
        AudioManager.Instance.TriggerEvent(interactionR, this.gameObject);
    }

    public void InteractionNeg()
    {
        AudioManager.Instance.TriggerEvent(interactionNeg, this.gameObject);
    }

}
