/*
 * Text that shows in a puddle. The first tap spills the puddle, fades the text in, sets Spilled
 * and saves. Awake restores the spilled state and hides the text once SolvedTexts.Solved is set.
 */
using System.Collections;
using UnityEngine;

public class PuddleText : TapUpCollider, IKnowAText
{
    public GameObject puddle;
    public SplineText text;

    public static bool Spilled;

    public MeshText MeshText => text.meshText;
    public int BlockedChars { set => text.BlockedChars = value; }

    private void Awake()
    {
        puddle.SetActive(Spilled);
        text.bVis = Spilled ? 1 : 0;
        text.visiblity = SolvedTexts.Solved ? 0 : 1;
    }

    protected override void TapReaction()
    {
        if (Spilled) return;

        Singleton<AudioManager>.Instance.TriggerEvent(SisterSet.Amalie ? "intr_press_ama" : "intr_press_lar", gameObject);
        puddle.SetActive(true);
        StartCoroutine(TextFade());
        Spilled = true;
        SaveSystem.Save();
    }

    IEnumerator TextFade()
    {
        float lerp = 0f;
        while (lerp < 1f)
        {
            // At 0.7 per second, the fade takes about 1.43 seconds (1 / 0.7).
            lerp += Time.deltaTime * 0.7f;
            text.bVis = Mathf.SmoothStep(0, 1, lerp);
            yield return null;
        }
    }
}
