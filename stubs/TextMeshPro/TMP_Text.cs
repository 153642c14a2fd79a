// Stand-in for TextMeshPro's TMP_Text, TextMeshPro and TextMeshProUGUI: text settings kept, and a plain monospaced
// mesh: each character a cell 0.05*fontSize wide and 0.1*fontSize high, lines centred on the local origin,
// '\n' breaks lines, rich-text tags are not drawn, no wrapping.
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TMP_VertexDataUpdateFlags { None = 0, Vertices = 1, Uv0 = 2, Uv2 = 4, Uv4 = 8, Colors32 = 16, All = 255 }

    public abstract class TMP_Text : MaskableGraphic
    {
        string txt = "";
        float size = 36;
        TMP_FontAsset fnt;
        Mesh m;
        TMP_TextInfo info;

        public bool havePropertiesChanged { get; set; } = true;
        public string text { get => txt; set { txt = value ?? ""; havePropertiesChanged = true; } }
        public float fontSize { get => size; set { size = value; havePropertiesChanged = true; } }
        public TMP_FontAsset font { get => fnt; set { fnt = value; havePropertiesChanged = true; } }
        public override Color color { get => base.color; set { base.color = value; havePropertiesChanged = true; } }
        public VertexGradient colorGradient { get; set; }
        public TMP_TextInfo textInfo => info ?? (info = new TMP_TextInfo());
        public float preferredWidth { get { var lines = Lines(); float w = 0; foreach (var l in lines) w = Mathf.Max(w, l.Length); return w * CharWidth; } }
        public float preferredHeight => Lines().Length * LineHeight;
        float CharWidth => 0.05f * size;
        float LineHeight => 0.1f * size;

        public Bounds bounds => mesh.bounds;
        public Mesh mesh { get { if (havePropertiesChanged || m == null) ForceMeshUpdate(); return m; } }

        internal override void Reset(GameObject owner) { base.Reset(owner); m = null; info = null; havePropertiesChanged = true; }

        string[] Lines() { return Strip(txt).Split('\n'); }

        // Drops rich-text tags such as <b>, </color>, <color=#fff>, <size=50%>.
        static string Strip(string s)
        {
            // A '<' followed by a letter, '/' or '#' and closed with '>' on the same line is
            // dropped here even when the tag name is unknown, while TextMeshPro shows unknown tags
            // as plain text.
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                int e = s[i] == '<' ? s.IndexOf('>', i) : -1;
                if (e > i + 1 && (char.IsLetter(s[i + 1]) || s[i + 1] == '/' || s[i + 1] == '#') && s.IndexOf('<', i + 1, e - i - 1) < 0 && s.IndexOf('\n', i, e - i) < 0) { i = e; continue; }
                sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public void ForceMeshUpdate()
        {
            havePropertiesChanged = false;
            var all = Strip(txt);
            var lines = all.Split('\n');
            var ti = textInfo;
            int visible = 0;
            foreach (var ch in all) if (!char.IsWhiteSpace(ch)) visible++;
            ti.characterCount = all.Length;
            if (ti.characterInfo.Length < all.Length) ti.characterInfo = new TMP_CharacterInfo[all.Length];
            var verts = new Vector3[Mathf.Max(1, visible) * 4];
            var cols = new Color32[verts.Length];
            var tris = new int[verts.Length / 4 * 6];
            // Every character gets this one colour; <color> and <b> tags change nothing here,
            // while TextMeshPro applies them.
            Color32 c32 = color;
            float w = CharWidth, h = LineHeight, top = lines.Length * h * 0.5f;
            int n = 0, v = 0;
            var words = new List<TMP_WordInfo>();
            for (int l = 0; l < lines.Length; l++)
            {
                float left = -lines[l].Length * w * 0.5f, bottom = top - (l + 1) * h;
                for (int k = 0; k <= lines[l].Length && n < all.Length; k++, n++)
                {
                    char ch = all[n];
                    var ci = new TMP_CharacterInfo { character = ch, isVisible = !char.IsWhiteSpace(ch) };
                    ci.bottomLeft = new Vector3(left + k * w, bottom);
                    ci.topLeft = new Vector3(left + k * w, bottom + h);
                    ci.topRight = new Vector3(left + (k + 1) * w, bottom + h);
                    ci.bottomRight = new Vector3(left + (k + 1) * w, bottom);
                    if (ci.isVisible)
                    {
                        ci.vertexIndex = v;
                        verts[v] = ci.bottomLeft; verts[v + 1] = ci.topLeft; verts[v + 2] = ci.topRight; verts[v + 3] = ci.bottomRight;
                        for (int j = 0; j < 4; j++) cols[v + j] = c32;
                        int t = v / 4 * 6;
                        tris[t] = v; tris[t + 1] = v + 1; tris[t + 2] = v + 2; tris[t + 3] = v + 2; tris[t + 4] = v + 3; tris[t + 5] = v;
                        v += 4;
                    }
                    ti.characterInfo[n] = ci;
                    bool inWord = char.IsLetterOrDigit(ch) || ch == '\'' || ch == '’';
                    int last = words.Count - 1;
                    if (inWord && last >= 0 && words[last].lastCharacterIndex == n - 1) { var wi = words[last]; wi.lastCharacterIndex = n; wi.characterCount++; words[last] = wi; }
                    else if (inWord) words.Add(new TMP_WordInfo { firstCharacterIndex = n, lastCharacterIndex = n, characterCount = 1 });
                }
            }
            ti.wordCount = words.Count;
            ti.wordInfo = words.ToArray();
            if (m == null)
            {
                m = new Mesh();
                var f = GetComponent<MeshFilter>();
                if (f != null) f.sharedMesh = m;
            }
            // Exactly one mesh entry is kept; TextMeshPro keeps one per material, so fallback
            // fonts or sprites add more entries there.
            ti.meshInfo = new[] { new TMP_MeshInfo { mesh = m, vertices = verts, colors32 = cols } };
            m.Clear();
            m.vertices = verts;
            m.colors32 = cols;
            m.triangles = tris;
            m.RecalculateBounds();
        }

        public void UpdateVertexData() { UpdateVertexData(TMP_VertexDataUpdateFlags.All); }
        /// <summary>
        /// Only the Vertices and Colors32 flags act in this stub. Uv0, Uv2 and Uv4 are ignored,
        /// while TextMeshPro also pushes the texture coordinates they name.
        /// </summary>
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags)
        {
            if (info == null || info.meshInfo.Length == 0) return;
            var mi = info.meshInfo[0];
            if ((flags & TMP_VertexDataUpdateFlags.Vertices) != 0) { mi.mesh.vertices = mi.vertices; mi.mesh.RecalculateBounds(); }
            if ((flags & TMP_VertexDataUpdateFlags.Colors32) != 0) mi.mesh.colors32 = mi.colors32;
        }
        public void UpdateGeometry(Mesh mesh, int index) { mesh.RecalculateBounds(); }
    }

    public class TextMeshPro : TMP_Text
    {
        internal override void OnAttached()
        {
            base.OnAttached();
            rectTransform.sizeDelta = new Vector2(20, 5);
            if (GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>();
            if (GetComponent<MeshFilter>() == null) gameObject.AddComponent<MeshFilter>();
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
        internal override void OnAttached() { base.OnAttached(); rectTransform.sizeDelta = new Vector2(200, 50); }
    }
}
