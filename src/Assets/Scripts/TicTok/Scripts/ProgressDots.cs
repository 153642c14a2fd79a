/*
 * Shows progress as 18 dot sprites in two rows of nine, created and placed under this object in
 * Start. ShowProgress lights the first step dots, filling the top row before the bottom, and step
 * -1 turns every dot off. EnableDisable sets every sprite to one state. It skips the work before
 * Start has run, or when the requested state is already current.
 */
using UnityEngine;

public class ProgressDots : MonoBehaviour
{
    public Sprite on;
    public Sprite off;
    public GameObject prefab;

    public Vector2 spread;

    public float scale;

    const int dotCount = 18;

    readonly GameObject[] dots = new GameObject[dotCount];
    readonly SpriteRenderer[] spriteRenderers = new SpriteRenderer[dotCount];

    /// <summary>
    /// Starts true so the EnableDisable(false) call in Start actually turns all dots off.
    /// </summary>
    bool active = true;

    void Start()
    {
        for (int i = 0; i < dotCount; i++)
        {
            dots[i] = Instantiate(prefab);
            spriteRenderers[i] = dots[i].GetComponent<SpriteRenderer>();
            dots[i].transform.SetParent(transform);
        }

        PosUpdate();

        EnableDisable(false);
    }

    void PosUpdate()
    {
        for (int i = 0; i < dotCount; i++)
        {
            var first = i < dotCount / 2;
            // Spreads each row's nine dots evenly from -spread.x to +spread.x. For i = 13, 4/8 =
            // 0.5 maps to 0, the center of the bottom row.
            var t = i % (dotCount / 2) / (float)(dotCount / 2 - 1);
            t = (t - 0.5f) * 2;

            var x = spread.x * t;

            dots[i].transform.localPosition = new Vector2(x, spread.y * (first ? 1 : -1));
            dots[i].transform.localScale = Vector3.one * scale;
        }
    }


    public void ShowProgress(int step)
    {
        if (step == -1)
        {
            EnableDisable(false);
            return;
        }

        EnableDisable(true);

        for (int i = 0; i < dotCount; i++)
        {
            // Step 10 lights all nine top dots and the first bottom one.
            spriteRenderers[i].sprite = i < step ? on : off;
        }
    }

    void EnableDisable(bool active)
    {
        if (spriteRenderers[0] == null)
        {
            return;
        }

        if (this.active == active)
        {
            return;
        }

        this.active = active;

        for (int i = 0; i < dotCount; i++)
        {
            spriteRenderers[i].sprite = active ? on : off;
        }
    }
}
