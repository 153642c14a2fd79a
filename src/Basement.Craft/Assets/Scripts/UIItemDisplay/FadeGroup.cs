/*
 * Stores each child SpriteRenderer's alpha at Awake, inactive ones included. SetVisibility passes
 * that alpha times vis01 to SetA; for example, 0.8 × 0.5 = 0.4.
 */
using UnityEngine;

public class FadeGroup : MonoBehaviour
{
    SpriteRenderer[] renderers;
    float[] alphas;

    void Awake()
    {
        renderers = GetComponentsInChildren<SpriteRenderer>(true);
        alphas = new float[renderers.Length];
        for (int i = 0; i < renderers.Length; i++)
        {
            alphas[i] = renderers[i].color.a;
        }
    }

    public void SetVisibility(float vis01)
    {
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].color = renderers[i].color.SetA(alphas[i] * vis01);
        }
    }
}
