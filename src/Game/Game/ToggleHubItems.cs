/*
 * Editor toggle for hub items whose state persists in PlayerPrefs; outside the editor the items
 * are shown at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleHubItems : MonoBehaviour
{
    public Image image;

    public static bool show = true;

    private void Awake()
    {
        // A stored 0, or no stored value, means the items are shown.
        show = (!Application.isEditor || PlayerPrefs.GetInt("Editor_HubItems") == 0);
        image.color = show ? Color.white : Color.gray;
        TreeAnimator.HideShowAll(!show);
    }

    public void Toggle()
    {
        show = !show;
        PlayerPrefs.SetInt("Editor_HubItems", show ? 0 : 1);
        TreeAnimator.HideShowAll(!show);
        image.color = show ? Color.white : Color.gray;
    }
}
