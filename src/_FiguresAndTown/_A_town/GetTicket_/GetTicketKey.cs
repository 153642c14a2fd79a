/*
 * Handles picking up the ticket booth button. The static FoundTicketBoothButton flag removes the
 * button in Awake once it has been taken. Update lets it be tapped only after
 * MachineListener.OpenedUp and before it is taken. A tap plays sounds and starts AnimToUI, which
 * lifts the button for about a second under CutScene.IsPlaying. AnimToUI then passes the button to
 * LocalUIAnchor.ShowAndTake, whose callback hides this object, shows the icon, sets the flag and
 * saves.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.UI;

public class GetTicketKey : TapUpCollider
{
    public GameObject button;
    public SpriteRenderer buttonRenderer;
    public GameObject buttonIcon;

    [Space(10)] public LocalUIShow localUIShow;

    /// <summary>
    /// Static, so it holds across instances and scene loads within the session.
    /// </summary>
    public static bool FoundTicketBoothButton;

    private void Awake()
    {
        if (FoundTicketBoothButton)
        {
            Destroy(button);
            Destroy(gameObject);
        }
    }

    protected override void TapReaction()
    {
        StartCoroutine(AnimToUI());


        Singleton<AudioManager>.Instance.TriggerEvent("well_push_button_clicked", gameObject);
        Singleton<AudioManager>.Instance.TriggerEvent("well_bubbles_one_shot", gameObject);
        Singleton<AudioManager>.Instance.TriggerEvent(SisterSet.Amalie ? "intr_press_ama" : "intr_press_lar", gameObject);
    }

    IEnumerator AnimToUI()
    {
        CutScene.IsPlaying = true;

        var bT = button.transform;
        var startPos = bT.localPosition;

        var endPos = startPos + Vector3.up * 2f;
        float t = 0;
        // Mathf.SmoothStep clamps t, so the last frame's overshoot past 1 still ends exactly 2
        // units up.
        while (t < 1f)
        {
            t += Time.deltaTime;
            bT.localPosition = Vector3.Lerp(startPos, endPos, Mathf.SmoothStep(0, 1, t));
            yield return null;
        }

        buttonRenderer.sortingOrder = 31;
        LocalUIAnchor.ShowAndTake(localUIShow, () =>
        {
            gameObject.SetActive(false);
            buttonIcon.SetActive(true);
            FoundTicketBoothButton = true;
            SaveSystem.Save();
        });

        // This runs as soon as ShowAndTake returns, which may come before its callback runs.
        CutScene.IsPlaying = false;
    }

    private void Update()
    {
        bool openedUp = MachineListener.OpenedUp;
        bool PlayerGotIt = FoundTicketBoothButton;

        bool canTake = openedUp && !PlayerGotIt;

        // Enabling the collider only while it can be taken keeps early or repeat taps from
        // starting the animation.
        myCollider.enabled = canTake;
    }
}
