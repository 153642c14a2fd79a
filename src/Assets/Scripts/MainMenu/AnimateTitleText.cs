/*
 * Makes each visible character of a TextMeshPro mesh bob and tilt every frame, with alternate
 * words moving in opposite directions, by rebuilding the vertices from a cached copy and then
 * pushing them with UpdateGeometry.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// Formerly a replacement font for the old gradient color/shader
/// on the Title "QuameVio" but now just used for the menu sliders
/// </summary>
public class AnimateTitleText : MonoBehaviour
{
	public TextMeshPro textMeshPro;

	public float moving;

	private readonly MeshText meshText = new MeshText();

	private bool firstBright;

	private void Start()
	{
		meshText.Setup(textMeshPro);
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.W))
		{
			firstBright = !firstBright;
		}

		GeoUpdate();
	}

	private void GeoUpdate()
	{
		for (var i = 0; i < meshText.charCount; i++)
		{
			if (!meshText.validChar[i]) continue;

			var vertIndex = meshText.charVertIndex[i];

			// Pressing W flips firstBright, which swaps which word parity moves up.
			var onParity = meshText.GetWord(i) % 2 == (firstBright ? 0 : 1);

			var movedCenter = meshText.CharCenter(i) +
									 (onParity ? Vector3.up : Vector3.down) * Mathf.Sin(Time.realtimeSinceStartup * 8) * moving;

			var rot = Quaternion.AngleAxis(Mathf.Sin(Time.realtimeSinceStartup * 12) * 1.2f * (onParity ? 1 : -1), Vector3.forward);

			var change = movedCenter - meshText.CharCenter(i);

			var materialIndex = meshText.charMatIndex[i];

			var verts = meshText.textInfo.meshInfo[materialIndex].vertices;
			for (var k = vertIndex; k < vertIndex + 4; k++)
			{
				// Starting from the cached vertices stops offsets from adding up across frames;
				// each quad is then rotated by at most 1.2 degrees about its moved center.
				verts[k] = meshText.cachedMeshInfo[materialIndex].vertices[k] + change;
				verts[k] = rot * (verts[k] - movedCenter) + movedCenter;
			}
		}

		meshText.UpdateGeometry();
	}
}
