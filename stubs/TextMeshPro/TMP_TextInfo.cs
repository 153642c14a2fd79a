// Stand-in for TextMeshPro's text information: TMP_TextInfo, TMP_CharacterInfo, TMP_WordInfo, TMP_MeshInfo,
// VertexGradient and TMP_FontAsset (filled by TMP_Text.ForceMeshUpdate).
using UnityEngine;

namespace TMPro
{
    public class TMP_TextInfo
    {
        public int characterCount, wordCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_WordInfo[] wordInfo = new TMP_WordInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[0];

        // Copies of the mesh data with their own vertex and colour arrays.
        public TMP_MeshInfo[] CopyMeshInfoVertexData()
        {
            var copy = new TMP_MeshInfo[meshInfo.Length];
            for (int i = 0; i < copy.Length; i++)
            {
                copy[i] = meshInfo[i];
                copy[i].vertices = (Vector3[])meshInfo[i].vertices?.Clone();
                copy[i].colors32 = (Color32[])meshInfo[i].colors32?.Clone();
            }
            return copy;
        }
    }

    public struct TMP_CharacterInfo
    {
        public char character;
        public bool isVisible;
        public int vertexIndex, materialReferenceIndex;
        public Vector3 bottomLeft, topLeft, topRight, bottomRight;
    }

    public struct TMP_WordInfo
    {
        public int firstCharacterIndex, lastCharacterIndex, characterCount;
    }

    public struct TMP_MeshInfo
    {
        public Mesh mesh;
        public Vector3[] vertices;
        public Color32[] colors32;
    }

    public struct VertexGradient
    {
        public Color topLeft, topRight, bottomLeft, bottomRight;
    }

    /// <summary>
    /// An empty asset in this stub, unlike TextMeshPro's TMP_FontAsset, which carries the font's
    /// glyph, character and atlas data.
    /// </summary>
    public class TMP_FontAsset : ScriptableObject { }
}
