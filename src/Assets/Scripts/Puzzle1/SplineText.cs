/*
 * Bends a TextMeshPro line along a Spline and fades its characters. Start sizes the text box to
 * the spline length, scaled by textRange with the aspect kept, and caches the layout in meshText.
 * On frames when the spline changed, LateUpdate moves each character from BlockedChars onward to
 * the spline point matching its horizontal position and turns it with the curve. Every frame it
 * recomputes the alpha of those characters.
 */
using TMPro;
using UnityEngine;

public class SplineText : MonoBehaviour
{
    public           TextMeshPro         textMeshPro;
    public           Spline              spline;

    public readonly  MeshText            meshText = new MeshText();

    TMP_TextInfo                textInfo;
    float                       ropeLength;
    float                       textOffset;
    [Range(0, 1)] public float  textRange = 1;
    [Range(0, 1)]               public float     fadeRange;
    [Space(10)]  public float   visiblity = 1f;
    [Range(0, 1)] public float  aVis = 1f;
    [Range(0, 1)] public float  bVis = 1f;

    public int                  BlockedChars;
    
    void Start()
    {
        ropeLength = spline.length;
        // ropeLength 10 and textRange 0.8 give textOffset 1 and width 8, so a 4 by 1 box becomes 8
        // by 2.
        textOffset = (ropeLength - ropeLength * textRange) * 0.5f;
        var orgW = textMeshPro.rectTransform.sizeDelta.x;
        var newW = ropeLength - textOffset * 2;
        var newH = newW / orgW * textMeshPro.rectTransform.sizeDelta.y;
        textMeshPro.rectTransform.sizeDelta = new Vector2(newW, newH);
        
        textMeshPro.rectTransform.anchoredPosition = new Vector2(ropeLength * 0.5f, 0);

        SetText(textMeshPro.text);
    }
    
    void SetText(string text)
    {
        textMeshPro.text = text;
        meshText.Setup(textMeshPro);
    }

    void LateUpdate()
    {
        for (int i = BlockedChars; i < meshText.charCount; i++)
        {
            if (!meshText.validChar[i]) continue;

            var vert = meshText.charVertIndex[i];//Corners of letter
            // Maps a character's rest x to a fraction: a rope of 10 and a center x of -2 give lerp
            // 3/10 = 0.3.
            var endOfChar = meshText.CharCenter(i) + (Vector3.right * ropeLength * 0.5f);

            var lerp = endOfChar.x / ropeLength;
            int mat = meshText.charMatIndex[i];

            if (spline.hasToUpdate)
            {
                var placement = spline.GetPlacement(lerp);
                // Curve rotation relative to this object's rotation, because the vertices are in
                // local space.
                var rot =  Quaternion.Inverse(transform.rotation ) * placement.rot;
                // The character's offset off the baseline turns with the curve, so characters
                // above or below it keep their distance across the rope.
                var o = new Vector3(0, endOfChar.y, endOfChar.z);
                var rotPoint = textMeshPro.transform.InverseTransformPoint(placement.pos) + rot * o;

                // The rest-pose quad is shifted so its center lands on rotPoint, then rotated
                // about that point.
                var diff = rotPoint - meshText.CharCenter(i);
                var chars = meshText.textInfo.meshInfo[mat].vertices;
                for (int j = vert; j < vert + 4; j++)
                {
                    chars[j] = meshText.cachedMeshInfo[mat].vertices[j] + diff;

                    //Rotating
                    chars[j] = rot * (chars[j] - rotPoint) + rotPoint;
                }
            }

            // aVis and bVis each show characters whose fraction lies below them, fading over a
            // band fadeRange wide. With fadeRange 0.2 and aVis 0.5 the fade runs from 0.4 to 0.6,
            // so a character at 0.5 gets 0.5, and aVis 1 shows the whole rope.
            var endLimit = aVis + Mathf.Lerp(0, fadeRange, aVis);
            var startFade = aVis + Mathf.Lerp(-fadeRange, 0, aVis);
            var alphaIn = Mathf.InverseLerp(endLimit, startFade, lerp);

            var startLimit = bVis + Mathf.Lerp(0, fadeRange, bVis);
            var endFade = bVis + Mathf.Lerp(-fadeRange, 0, bVis);
            var alphaOut = Mathf.InverseLerp(startLimit, endFade, lerp);
            var alpha = alphaIn * alphaOut;
            var col = new Color32(255, 255, 255, (byte)(255f * alpha * visiblity));

            var src = meshText.textInfo.meshInfo[mat].colors32;

            for (int j = 0; j < 4; j++)
            {
                src[vert + j] = col;
            }
        }

        // Positions are uploaded only when the spline changed, while colours are uploaded every
        // frame.
        if (spline.hasToUpdate)
        {
            meshText.UpdateGeometry();
        }

        textMeshPro.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);
    }
}
