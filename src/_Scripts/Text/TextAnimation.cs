/*
 * Animates each visible character of a TextMeshPro text every frame. It spins each character about
 * its own centre, bobs it along its rotated up direction and cycles its colour between red and
 * cyan. Start forces a mesh build and keeps a copy of the vertex positions and each character's
 * indices. Update always rebuilds from that copy, so the motion never adds up over frames. The
 * copy is taken once, so the layout stays as it was at Start.
 */
using UnityEngine;


public class TextAnimation : MonoBehaviour
{
    public TMPro.TextMeshPro textMeshPro;
    TMPro.TMP_TextInfo textInfo;


    TMPro.TMP_MeshInfo[] cachedMeshInfo;

    int characterCount;

    TMPro.TMP_CharacterInfo[] charInfo;

    int[] vertIndex;

    int[] matIndex;


    void Start()
    {
        textMeshPro.colorGradient = new TMPro.VertexGradient();
        textMeshPro.ForceMeshUpdate();
        textInfo = textMeshPro.textInfo;

        // A copy, so edits to the live meshInfo vertices below never change the rest positions.
        cachedMeshInfo = textInfo.CopyMeshInfoVertexData();
        characterCount = textInfo.characterCount;
        charInfo = new TMPro.TMP_CharacterInfo[characterCount];
        vertIndex = new int[characterCount];
        matIndex = new int[characterCount];
        for (int i = 0; i < characterCount; i++)
        {
            charInfo[i] = textInfo.characterInfo[i];
            vertIndex[i] = charInfo[i].vertexIndex;
            matIndex[i] = charInfo[i].materialReferenceIndex;
        }
    }


    void Update()
    {
        for (int i = 0; i < characterCount; i++)
        {
            // Invisible characters, such as spaces, have no quad to move.
            if (!charInfo[i].isVisible)
            {
                continue;
            }

            int m = matIndex[i];
            Vector3[] cVerts = cachedMeshInfo[m].vertices;
            int vert = vertIndex[i];

            Vector3[] verts = textInfo.meshInfo[m].vertices;

            // Vertices 0 and 2 are opposite corners of the character's four-vertex quad, so their
            // midpoint is its centre.
            Vector3 center = (cVerts[vert + 0] + cVerts[vert + 2]) / 2;
            for (int j = vert; j < vert + 4; j++)
            {
                // Moves the quad so its centre is at the origin, then rotates it there.
                verts[j] = cVerts[j] - center;
            }

            // Spins at 40 degrees per second. Each character is 40 degrees ahead of the one before
            // it.
            Quaternion rot = Quaternion.AngleAxis((Time.realtimeSinceStartup + i) * 40f, Vector3.forward);
            // A bob of up to 0.2 units along the rotated up direction, with a phase that differs
            // per character.
            Vector3 v = rot * Vector3.up * Mathf.Sin(i + Time.realtimeSinceStartup) * 0.2f;
            Matrix4x4 m4x4 = Matrix4x4.TRS(v, rot, Vector3.one);
            for (int j = vert; j < vert + 4; j++)
            {
                verts[j] = m4x4.MultiplyPoint3x4(verts[j]) + center;
            }

            Color32[] colors = textInfo.meshInfo[m].colors32;
            for (int j = vert; j < vert + 4; j++)
            {
                // The colour goes from red to cyan and back every 2 s. Each character lags the
                // previous one by 0.05 s.
                colors[j] = Color32.Lerp(Color.red, Color.cyan, Mathf.SmoothStep(0, 1, Mathf.PingPong(Time.realtimeSinceStartup + i * 0.05f, 1f)));
            }
        }

        // Pushes the edited vertices into every sub-mesh, then sends the changed colours in one
        // call.
        for (int i = 0; i < textInfo.meshInfo.Length; i++)
        {
            textInfo.meshInfo[i].mesh.vertices = textInfo.meshInfo[i].vertices;
            textMeshPro.UpdateGeometry(textInfo.meshInfo[i].mesh, i);
        }

        textMeshPro.UpdateVertexData(TMPro.TMP_VertexDataUpdateFlags.Colors32);
    }

}
