/*
 * Bends a TextMeshPro text onto the sphereMap sphere once at Start by reshaping each character
 * quad. Each quad is recentred on its character's centre, rotated by the sphere placement of that
 * centre, moved to the placement's position, and then pushed back into the text meshes.
 */
using UnityEngine;

public class TextMap : MonoBehaviour {
    public  TMPro.TextMeshPro textMeshPro;
    public  MapToSphere       sphereMap;
    
    public bool inverseRot;

    private void Start() {
        DRAW.Enabled = true;
        MapIt();
    }

    private void MapIt() {
        textMeshPro.ForceMeshUpdate();

        var textInfo = textMeshPro.textInfo;
        // The copy is the unchanged source for every character, while the live textInfo arrays
        // receive the bent vertices.
        var meshInfo = textInfo.CopyMeshInfoVertexData();

        int    count     = textInfo.characterCount;
        int[]  vertIndex = new int[count];
        int[]  matIndex  = new int[count];

        for (var i = 0; i < count; i++) {
            var charInfo = textInfo.characterInfo[i];
            vertIndex[i] = charInfo.vertexIndex;
            matIndex[i]  = charInfo.materialReferenceIndex;
        }

        for (int i = 0; i < count; i++) {
            int materialIndex = matIndex[i];

            Vector3[] sourceVerts = meshInfo[materialIndex].vertices;
            int       vertexIndex = vertIndex[i];
            Vector3[] destVerts   = textInfo.meshInfo[materialIndex].vertices;

            // Vertices 0 and 2 are opposite corners of the quad, so their midpoint is the
            // character's centre.
            Vector3 offset = (sourceVerts[vertexIndex] + sourceVerts[vertexIndex + 2]) / 2;

            for (var v = vertexIndex; v < vertexIndex + 4; v++) {
                destVerts[v] = sourceVerts[v] - offset;
            }

            Placement      place   = sphereMap.MapThis(offset);
            // Together with the + offset below, the translation puts the centre at place.pos; a
            // character centred at (0,0) maps to (0,0).
            Matrix4x4 matrix = Matrix4x4.TRS(place.pos - offset, place.rot, Vector3.one);

            for (var v = vertexIndex+0; v < vertexIndex + 4; v++) {
                destVerts[v] = matrix.MultiplyPoint3x4(destVerts[v]) + offset;
            }
        }

        // The edited vertex arrays are written into each sub-mesh so TextMeshPro renders them.
        for (int i = 0; i < textInfo.meshInfo.Length; i++) {
            textInfo.meshInfo[i].mesh.vertices = textInfo.meshInfo[i].vertices;
            textMeshPro.UpdateGeometry(textInfo.meshInfo[i].mesh, i);
        }
    }
}
