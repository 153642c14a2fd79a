/*
 * Opens the complex UI item only for a tap that both starts and ends on this object's collider.
 * Controll's tap event is used for both the start and the end, and the handler is hooked up only
 * while the object is enabled.
 */
using UnityEngine;

public class ClickAndShowComplexUIItem : MonoBehaviour
{
    public UIItemDisplay.Complex_UIItem item;
    private Collider coll;
    private bool startedClickOnItem;
    private void Awake()
    {
        // Cached once, so every tap event is compared against this object's own collider.
        coll = GetComponent<Collider>();
    }
    void OnEnable()
    {
        Controll.onTappedCollider += onTappedCollider;
    }
    void OnDisable()
    {
        Controll.onTappedCollider -= onTappedCollider;
    }

    void onTappedCollider(Collider collider, bool tapstart)
    {
        if(collider == coll)
        {
            if(tapstart)
            {
                startedClickOnItem = true;
            }
            else if(startedClickOnItem)
            {
                UIItemDisplay.Show(item);
                startedClickOnItem = false;
            }
        }
        else{
            // A tap event on any other collider cancels a pending start, so pressing here and
            // releasing elsewhere shows nothing.
            startedClickOnItem = false;
        }
    }
}
