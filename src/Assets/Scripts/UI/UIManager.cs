/*
 * On frames where the primary button is pressed or released, TapCheck raycasts all UI under the
 * pointer, records in TappedUI whether anything was hit, and raises onUITap or onNoUITap with true
 * for a press and false for a release. The hit list stays filled until the next raycast, so
 * PointAt answers only about that latest press or release.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public static class UIManager
{
    public delegate void UITap(bool down);
    public static event UITap onUITap;

    public delegate void NoUITap(bool down);
    public static event NoUITap onNoUITap;

    private static PointerEventData pointer;
    public static List<RaycastResult> hits = new List<RaycastResult>(100);

    /// <summary>
    /// While either flag holds, TapCheck leaves TappedUI false and raises neither event.
    /// </summary>
    static bool UI_Blocked { get { return Radio.AdjustingStation || Moth.NoTapWhileFlying; } }


    private static void UIRaycast()
    {
        EventSystem eventSys = EventSystem.current;
        if (eventSys == null)
            return;

        // A single PointerEventData is created on first use and reset on later calls instead of
        // being reallocated.
        if (pointer == null)
            pointer = new PointerEventData(eventSys);
        else
            pointer.Reset();

        hits.Clear();
        pointer.position = Input.mousePosition;

        eventSys.RaycastAll(pointer, hits);
    }

    public static bool TappedUI;
    public static void TapCheck()
    {
        TappedUI = false;

        if (UI_Blocked)
            return;

        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
        {
            UIRaycast();


            TappedUI = hits.Count > 0;

            if (TappedUI)
            {
                if (onUITap != null)
                    onUITap(Input.GetMouseButtonDown(0));
            }
            else
            {
                if (onNoUITap != null)
                    onNoUITap(Input.GetMouseButtonDown(0));
            }
        }
    }

    public static bool PointAt(GameObject objectInQuestion)
    {
        bool result = false;
        for (int i = 0; i < hits.Count; i++)
            if (hits[i].gameObject == objectInQuestion)
            {
                result = true;
                break;
            }
        return result;
    }
}
