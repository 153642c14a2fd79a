/*
 * Caches the layout of a TextMeshPro text so single glyphs can be moved. Setup forces a mesh
 * rebuild, stores each character's vertex and material index, copies the rest-pose vertices into
 * cachedMeshInfo, and derives character and word bounds from that copy. SetCharCenter and PoseChar
 * start from the cached rest pose and write into the live textInfo.meshInfo, which UpdateGeometry
 * pushes to every sub-mesh. Setup must run again after the text changes. The arrays hold at most
 * 400 characters and 100 words.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Inclusive character index range of a word, so 3 to 5 gives Length 3.
/// </summary>
public struct WordRange
{
   public readonly int min;
   public readonly int max;

   public WordRange(int min, int max)
   {
      this.min = min;
      this.max = max;
   }

   public int Length => max - min + 1;
}

public class MeshText
{

   public TextMeshPro tmp;
   public Transform   transform;

   public TMP_TextInfo textInfo;

   public int charCount = 0;
   public int wordCount = 0;

   public readonly int[]       charVertIndex = new int[400];
   public readonly int[]       charMatIndex  = new int[400];
   public readonly Bounds[] charBounds    = new Bounds[400];
   public readonly bool[]   validChar     = new bool[400];

   public readonly WordRange[] wordRanges = new WordRange[100];
   public readonly Bounds[]    wordBounds = new Bounds[100];

   public TMP_MeshInfo[] cachedMeshInfo = new TMP_MeshInfo[0];

   public void Setup(TextMeshPro textMeshPro)
   {
      tmp = textMeshPro;
      transform = tmp.transform;
      tmp.ForceMeshUpdate();
      tmp.UpdateVertexData();
      textInfo = tmp.textInfo;

      charCount = textInfo.characterCount;
      wordCount = textInfo.wordCount;

      bool first = true;
      for (int i = 0; i < charCount; i++)
      {
         var ch = textInfo.characterInfo[i];
         charVertIndex[i] = ch.vertexIndex;
         charMatIndex[i] = ch.materialReferenceIndex;

         // Only the first character with vertex index 0 counts as valid. Any later one would point
         // at that first quad's four vertices, so it is skipped wherever validChar is checked.
         if (ch.vertexIndex == 0)
         {
            validChar[i] = first;
            first = false;
         }
         else
         {
            validChar[i] = true;
         }
      }

      cachedMeshInfo = textInfo.CopyMeshInfoVertexData();

      for (int i = 0; i < charCount; i++)
      {
         int mat = charMatIndex[i];
         var src = cachedMeshInfo[mat].vertices;
         var vert = charVertIndex[i];

         // Vertices vert and vert+2 are diagonal corners of the quad. Corners (0,0) and (2,4) give
         // center (1,2) and size (2,4), and Abs makes their order irrelevant.
         Vector2 topLeft = src[vert];
         Vector2 botRight = src[vert + 2];

         var center = (topLeft + botRight) * 0.5f;
         var size = new Vector2(Mathf.Abs(topLeft.x - botRight.x), Mathf.Abs(topLeft.y - botRight.y));

         charBounds[i] = new Bounds(center, size);
      }

      for (int i = 0; i < wordCount; i++)
      {
         var word = textInfo.wordInfo[i];
         wordRanges[i] = new WordRange(word.firstCharacterIndex, word.lastCharacterIndex);

         // A gap between words goes to the earlier word: ranges 0..4 and 6..9 turn the first into
         // 0..5, so spaces belong to a word.
         if (i > 0 && wordRanges[i].min > wordRanges[i - 1].max + 1)
         {
            wordRanges[i - 1] = new WordRange(wordRanges[i - 1].min, wordRanges[i].min - 1);
         }
      }

      
      {
         // Trailing characters after the last word join it, so every character from the first
         // word's start onward maps to a word.
         if (wordCount > 0 && wordRanges[wordCount - 1].max < charCount - 1)
         {
            wordRanges[wordCount - 1] = new WordRange(wordRanges[wordCount - 1].min, charCount - 1);
         }
      }

      for (int i = 0; i < wordCount; i++)
      {
         int minChar = wordRanges[i].min;
         // Bounds start at the word's first valid character and grow only by its other valid
         // characters.
         if (!validChar[minChar]) minChar++;
         int maxChar = wordRanges[i].max;

         var bounds = charBounds[minChar];

         for (int j = minChar + 1; j < maxChar + 1; j++)
         {
            if (validChar[j])
            {
               bounds.Encapsulate(charBounds[j]);
            }
         }

         wordBounds[i] = bounds;
      }
   }

   public void UpdateGeometry()
   {
      for (int i = 0; i < textInfo.meshInfo.Length; i++)
      {
         textInfo.meshInfo[i].mesh.vertices = textInfo.meshInfo[i].vertices;
         tmp.UpdateGeometry(textInfo.meshInfo[i].mesh, i);
      }
   }

   /// <summary>
   /// Returns a copy of the current vertex data, so changes to it do not reach the mesh.
   /// </summary>
   public TMP_MeshInfo[] GetMeshInfo()
   {
      return textInfo.CopyMeshInfoVertexData();
   }

   /// <summary>
   /// Linear search over the word ranges. A character outside all of them is logged and treated as
   /// word 0.
   /// </summary>
   public int GetWord(int charIndex)
   {
      for (int i = 0; i < wordCount; i++)
      {
         if (wordRanges[i].min <= charIndex && wordRanges[i].max >= charIndex)
         {
            return i;
         }
      }
      
      Debug.Log("noWord" + charIndex);
      return 0;
   }

   public Vector3 CharCenter(int index)
   {
      return charBounds[index].center;
   }

   public Vector3 CurrentCharCenter(int index)
   {
      int mat = charMatIndex[index];
      var src = textInfo.meshInfo[mat].vertices;

      var vert = charVertIndex[index];

      Vector2 topLeft = src[vert];
      Vector2 botRight = src[vert + 2];

      return (topLeft + botRight) * 0.5f;
   }

   /// <summary>
   /// Vector from the quad's first vertex to its second in the live mesh. It is not normalized.
   /// </summary>
   public Vector3 CurrentCharUp(int index)
   {
      int mat = charMatIndex[index];
      var src = textInfo.meshInfo[mat].vertices;
      var vert = charVertIndex[index];
      Vector2 topLeft = src[vert];
      Vector2 topRight = src[vert + 1];

      return topRight - topLeft;
   }

   public void SetCharCenter(int index, Vector3 charPos)
   {
      int vert = charVertIndex[index];
      int mat = charMatIndex[index];

      var src = textInfo.meshInfo[mat].vertices;

      Vector3 diff = charPos - CharCenter(index);

      for (int i = vert; i < vert + 4; i++)
      {
         src[i] = cachedMeshInfo[mat].vertices[i] + diff;
      }

      UpdateGeometry();
   }

   /// <summary>
   /// Rotates and scales the rest-pose quad about its rest center, then shifts it to charPos. With
   /// rest center (1,0), charPos (3,0) and scale 2, the quad is doubled about (1,0) and moved by
   /// (2,0).
   /// </summary>
   public void PoseChar(int index, Vector3 charPos, Quaternion rot, float scale)
   {
      int vert = charVertIndex[index];
      int mat = charMatIndex[index];

      var src = textInfo.meshInfo[mat].vertices;

      Vector3 center = CharCenter(index);

      Vector3 diff = charPos - center;

      for (int i = vert; i < vert + 4; i++)
      {
         src[i] = rot * (cachedMeshInfo[mat].vertices[i] - center) * scale + center + diff;
      }

      UpdateGeometry();
   }

   public Vector3 WordCenter(int index)
   {
      return wordBounds[index].center;
   }
}
