/*
 * Opens uiItem whenever Controll reports a tap ending on this object's collider, no matter where
 * that tap began.
 */
using UnityEngine;

public class ClickAndShowUIItem : MonoBehaviour
{
    public UIItemDisplay.Item uiItem;
    private Collider coll;
    private void Awake()
    {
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
        // Tap starts are ignored, and only the end of a tap counts.
        if(!tapstart)
        {
            if(collider == coll)
            {
                UIItemDisplay.Show(uiItem);
            }
        }     
    }
}
