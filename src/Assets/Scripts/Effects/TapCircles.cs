/*
 * Plays a short expanding, fading circle wherever a tap is released, drawing from a pool of 20
 * inactive sprites created in OnEnable; when all 20 are animating, that tap gets no circle. The
 * position comes from the pointer position converted to viewport space and passed through
 * EffectCam.GetPosition.
 */
using System.Collections;
using UnityEngine;

public class TapCircles : MonoBehaviour
{
    readonly GameObject[] taps = new GameObject[tapCount];

    public EffectCam effectCam;
    public Sprite tapSprite;

    static float PixelPerMilimeter { get { return Screen.dpi * 0.048f; } }
    /// <summary>
    /// Derived from screen DPI so the circle keeps a similar physical size across devices: for
    /// example dpi 400 gives 19.2 px per unit, a 1920 px tall screen is 100 units, 4 / 100 = 0.04,
    /// and the result is 2.5 × 0.04 = 0.1.
    /// </summary>
    public static float FingerSize
    {
        get
        {
            float displayHeight = Screen.height / PixelPerMilimeter;
            float scalePerMillimeter = (4f / displayHeight);
            return 2.5f * scalePerMillimeter;
        }
    }

    const int tapCount = 20;
    const float depth = 2;
    float fingerMulti;
    public static float LightAngle;

    void OnEnable()
    {
        GameObject tapTransform = new GameObject("TapCircle");
        tapTransform.AddComponent<SpriteRenderer>().sprite = tapSprite;
        tapTransform.layer = LayerMask.NameToLayer("QuameVio_CamFilter");

        for (int i = 0; i < tapCount; i++)
        {
            taps[i] = Instantiate(tapTransform);
            taps[i].transform.SetParent(transform, false);
            taps[i].SetActive(false);
        }

        Destroy(tapTransform);
        Controll.onTapUp += onTapUp;
    }

    void OnDisable() { Controll.onTapUp -= onTapUp; }

    void onTapUp()
    {
        GameObject tap = GetTap();
        if (tap == null)
            return;

        // Dividing by the screen size turns pixel coordinates into the 0 to 1 viewport range that
        // GetPosition expects.
        Vector2 viewPos = new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);
        Vector3 position = effectCam.GetPosition(viewPos, depth);
        StartCoroutine(TapAnim(tap, position));
    }

    GameObject GetTap()
    {
        for (int i = 0; i < tapCount; i++)
            if (!taps[i].activeInHierarchy)
                return taps[i];

        return null;
    }

    IEnumerator TapAnim(GameObject tap, Vector3 position)
    {
        tap.SetActive(true);
        tap.transform.localPosition = position;
        // LightAngle is static and set from outside; each circle takes the value current when it
        // starts.
        tap.transform.localRotation = Quaternion.Euler(0, 0, LightAngle);

        float startScale = FingerSize;
        float endScale = FingerSize * 3f;

        var spriteRenderer = tap.GetComponent<SpriteRenderer>();

        float lerp = 0;
        while (lerp < 1)
        {
            // Lasts about 0.3 seconds; over that time the scale grows from FingerSize to three
            // times that while alpha falls from 1 to 0.
            lerp += Time.deltaTime * 3.33333f;
            tap.transform.localScale = Vector3.one * Mathf.Lerp(startScale, endScale, lerp);

            spriteRenderer.color = new Color(1, 1, 1, 1 - lerp);
            yield return null;
        }

        tap.SetActive(false);
    }
}
