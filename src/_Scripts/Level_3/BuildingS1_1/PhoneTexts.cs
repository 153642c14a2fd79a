/*
 * Animates the spelled-out names of entered symbols as floating text strung along a circle around
 * pivot. Setup pairs each button symbol with a TextMeshPro, a blob and a FloatyText, and fills the
 * text from XmlRead through xmlChar keys. Show appends to sequence and activates that symbol's
 * FloatyText. Each frame, Update lays the sequence end to end along the arc. The shared values
 * jumbleness, vanish and vis are driven by JumbleAnim and VanishAnim and read in SetYPos to
 * scatter and fade characters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class PhoneTexts : MonoBehaviour
{
	public TextMeshPro[] texts;
	public SpriteRenderer[] blobs;
	[Space(10)] public Transform group;
	[Space(10)] public Transform pivot;
	[Space(10)] public Transform source, rotator;

	[Space(10)] public float extraAngle;
	private float animAngle;

	private string sequence;
	private readonly List<FloatyText> floatyTexts = new List<FloatyText>();
	private readonly Dictionary<char, int> symbolMap = new Dictionary<char, int>();
	private float circumference, jumbleness, vanish, vis;

	/// <summary>
	/// A button symbol with no key here makes the indexer in Setup throw KeyNotFoundException.
	/// </summary>
	private static readonly Dictionary<char, string> xmlChar = new Dictionary<char, string>()
	{
		{'0', "Level3_Clockshop_Phone_0" },
		{'1', "Level3_Clockshop_Phone_1" },
		{'2', "Level3_Clockshop_Phone_2" },
		{'3', "Level3_Clockshop_Phone_3" },
		{'4', "Level3_Clockshop_Phone_4" },
		{'5', "Level3_Clockshop_Phone_5" },
		{'6', "Level3_Clockshop_Phone_6" },
		{'7', "Level3_Clockshop_Phone_7" },
		{'8', "Level3_Clockshop_Phone_8" },
		{'9', "Level3_Clockshop_Phone_9" },
		{'*', "Level3_Clockshop_Phone_Star" },
		{'#', "Level3_Clockshop_Phone_Hash" },
		{'+', "Level3_Clockshop_Phone_Plus" },
		{'~', "Level3_Clockshop_Phone_Wiggly" },
	};

	public void Setup(string buttonSymbols)
	{
		if (LanguageSet.IsActive(LanguageSet.Language.Chinese))
		{
			for (int i = 0; i < texts.Length; i++)
			{
				texts[i].font = XmlRead.ChineseFont;
			}
		}

		Vector3 pivotPos = pivot.position;
		Vector3 pivotDist = group.position - pivotPos;
		// Circumference of the circle through group around pivot. For example, a radius of 10
		// gives about 62.8; heights are measured against it as arc length.
		circumference = 2f * pivotDist.magnitude * Mathf.PI;
		for (int i = 0; i < buttonSymbols.Length; i++)
		{
			// Dictionary.Add throws on a repeated symbol, so button symbols must be unique and
			// Setup must run only once. texts and blobs need at least buttonSymbols.Length
			// entries.
			symbolMap.Add(buttonSymbols[i], i);

			texts[i].text = XmlRead.GetText(xmlChar[buttonSymbols[i]]);
			floatyTexts.Add(new FloatyText(texts[i], blobs[i], pivotPos, pivotDist, source.position, rotator.position, this));
		}
		Clear();
	}

	public void Clear()
	{
		sequence = string.Empty;
		foreach (var item in floatyTexts)
			item.SetActive(false, true);
		animAngle = vanish = jumbleness = 0f;
		vis = 1f;
	}

	/// <summary>
	/// Over about 0.33 s, vis falls from 1 to 0 and vanish rises to 14, which SetYPos adds to the
	/// jitter. Only Clear restores both values.
	/// </summary>
	public IEnumerator VanishAnim()
	{
		float t = 0;
		while (t < 1f)
		{
			t += Time.deltaTime * 3f;
			float lerp = Mathf.SmoothStep(0, 1, t);
			vis = 1f - lerp;
			vanish = lerp * 14f;
			yield return null;
		}
	}

	public void Show(char symbol, bool animate = true)
	{
		sequence += symbol;
		floatyTexts[symbolMap[symbol]].SetActive(true, animate);
		if (animate)
			StartCoroutine(JumbleAnim());
	}

	int jumbleCall;
	/// <summary>
	/// Works like Phone.RotateCup: a newer call ends older ones. Because it starts from the current
	/// jumbleness, overlapping presses do not jump. The rise to 1 takes about 1.25 s and the fall
	/// to 0 about 1.67 s.
	/// </summary>
	private IEnumerator JumbleAnim()
	{
		jumbleCall++;
		int myCall = jumbleCall;

		float startValue = jumbleness;
		float t = 0;
		while (t < 1f && myCall == jumbleCall)
		{
			t += Time.deltaTime * 0.8f;
			jumbleness = Mathf.SmoothStep(startValue, 1f, t);
			yield return null;
		}
		t = 0;
		while (t < 1f && myCall == jumbleCall)
		{
			t += Time.deltaTime * 0.6f;
			jumbleness = Mathf.SmoothStep(1f, 0f, t);
			yield return null;
		}
	}

	/// <summary>
	/// Shows the code without animation and sets animAngle straight to Update's target, so the
	/// chain starts settled.
	/// </summary>
	public void AlreadySolved(string code)
	{
		for (int i = 0; i < code.Length; i++)
		{
			Show(code[i], false);
		}
		float height = 0;
		for (int i = 0; i < sequence.Length; i++)
		{
			height += floatyTexts[symbolMap[sequence[i]]].height;
		}
		// Example: heights summing to 31.4 on a 62.8 circumference give 0.5 × 360 × 0.5 = 90°.
		animAngle = height / circumference * 360 * 0.5f;
	}

	private void Update()
	{
		float totalHeight = 0;
		for (int i = 0; i < sequence.Length; i++)
		{
			totalHeight += floatyTexts[symbolMap[sequence[i]]].height;
		}

		// SetYPos spreads the chain from 0° down to minus its full arc. Adding half that arc
		// centres the chain on extraAngle, and the Lerp eases it round as entries are added.
		animAngle = Mathf.Lerp(animAngle, totalHeight / circumference * (360 * 0.5f), Time.deltaTime * 3f);

		// Layout starts at the top, +totalHeight/2. Each SetYPos call subtracts its own height and
		// returns the next item's top edge.
		float height = totalHeight * 0.5f;

		for (int i = 0; i < sequence.Length; i++)
		{
			height = floatyTexts[symbolMap[sequence[i]]].SetYPos(height, totalHeight, animAngle + extraAngle, jumbleness + vanish, vis);
		}
	}

	/// <summary>
	/// Positions one TextMeshPro's character quads and its blob sprite along the circle every
	/// frame. It uses the cached and live vertex arrays exposed by meshText.
	/// </summary>
	private class FloatyText
	{
		private readonly MonoBehaviour run;
		private readonly SpriteRenderer blob;
		private readonly Transform textTrans, blobTrans;
		public readonly float height;
		private readonly Vector3 pivot, pointer, center, sourceDir, rotator;
		private readonly float circumference;
		private readonly Quaternion pointerRot;
		private float phoneAnim, startTime;
		private float extraJumble, myVis;
		private const float blobVis = 106f / 255f;
		private readonly MeshText meshText = new MeshText();

		public FloatyText(TextMeshPro tmp, SpriteRenderer blob, Vector3 pivot, Vector3 pointer, Vector3 source, Vector3 rotator, MonoBehaviour run)
		{
			this.blob = blob;
			textTrans = tmp.transform;
			blobTrans = blob.transform;
			meshText.Setup(tmp);
			// Mesh height plus 0.8 padding on each side is this item's share of the arc.
			height = tmp.mesh.bounds.size.y + 2f * 0.8f;
			center = tmp.mesh.bounds.center;
			// Vertices are local to the text, so the source direction and rotator point are
			// converted into its local space.
			sourceDir = textTrans.InverseTransformDirection(source - rotator);
			// The blob covers the text bounds plus 16 in x and 12 in y.
			blob.size = tmp.mesh.bounds.size + Vector3.one * 12f + Vector3.right * (2f * 2);
			this.pivot = pivot;
			this.pointer = pointer;
			this.rotator = textTrans.InverseTransformPoint(rotator);
			pointerRot = Quaternion.FromToRotation(Vector3.right, pointer);
			circumference = 2f * pointer.magnitude * Mathf.PI;
			this.run = run;

			SetActive(false);
		}

		public void SetActive(bool active, bool animate = true)
		{
			blobTrans.gameObject.SetActive(active);
			textTrans.gameObject.SetActive(active);
			if (active)
			{
				if (animate)
				{
					// FloatyText is not a MonoBehaviour, so its coroutines run on the PhoneTexts
					// behaviour. Each one stops once its object is inactive.
					run.StartCoroutine(BlobFade());
					run.StartCoroutine(ComingOut());
					run.StartCoroutine(JumbleYourself());
				}
				else
				{
					// Without animation, every animated value jumps straight to its end state.
					phoneAnim = myVis = 1f;
					blob.color = new Color(1, 1, 1, blobVis);
					extraJumble = 0f;
				}
			}
			// Resets the Perlin time base so each activation's drift starts from the same noise
			// point.
			startTime = Time.realtimeSinceStartup;
		}

		private IEnumerator BlobFade()
		{
			float t = 0f;
			while (t < 3f && blobTrans.gameObject.activeInHierarchy)
			{
				t += Time.deltaTime * 2.5f;
				// t reaches 3 in 1.2 s. Using t-2 keeps myVis at 0 for the first 0.8 s, then fades
				// it in over 0.4 s.
				myVis = Mathf.SmoothStep(0, 1, t - 2f);
				yield return null;
			}
		}

		private IEnumerator ComingOut()
		{
			float t = 0f;
			phoneAnim = 0f;
			while (t < 1f && textTrans.gameObject.activeInHierarchy)
			{
				t += Time.deltaTime * 0.75f;
				phoneAnim = Mathf.SmoothStep(0, 1, t);
				yield return null;
			}
		}

		private IEnumerator JumbleYourself()
		{
			float t = 0f;
			extraJumble = 0;
			while (t < 2f && textTrans.gameObject.activeInHierarchy)
			{
				t += Time.deltaTime * 1.45f;
				// PingPong makes the extra jitter rise and fall once over about 1.38 s.
				extraJumble = Mathf.SmoothStep(0f, 1f, Mathf.PingPong(t, 1f));
				yield return null;
			}
		}

		public float SetYPos(float yPos, float totalHeight, float animAngle, float jumblyness, float vis)
		{
			// Moves yPos from this item's top edge to its centre.
			yPos -= height * 0.5f;

			// lerp is 0 at the chain's top and 1 at its bottom. Example: totalHeight 31.4,
			// circumference 62.8 and a centre at 0 give lerp 0.5, so newAngle is -90°.
			float lerp = Mathf.InverseLerp(totalHeight * 0.5f, totalHeight * -0.5f, yPos);
			float newAngle = -360f * (totalHeight / circumference) * lerp;
			Quaternion rot = Quaternion.AngleAxis(newAngle + animAngle, Vector3.forward);
			Quaternion finalRot = pointerRot * rot;
			Vector3 newPos = pivot + rot * pointer;

			Vector3 textLocalPos = textTrans.InverseTransformPoint(newPos);

			float randomTime = (Time.realtimeSinceStartup - startTime) * 0.35f;
			// The whole item drifts within ±0.125, scaled by phoneAnim so the drift grows as it
			// comes out.
			Vector3 addPos = (new Vector3(Mathf.PerlinNoise(randomTime + 235.21f, randomTime + 387f),
			Mathf.PerlinNoise(randomTime + 835.21f, randomTime + 158.2f)) - new Vector3(0.5f, 0.5f)) * phoneAnim * 0.25f;

			blobTrans.position = newPos + rot * center + addPos;
			blobTrans.rotation = finalRot;
			blob.color = new Color(1, 1, 1, myVis * vis * blobVis);

			Color32 newColor = new Color32(255, 255, 255, (byte)(255 * vis));
			var multiMesh = meshText.cachedMeshInfo;
			for (int i = 0; i < meshText.charCount; i++)
			{
				if (!meshText.validChar[i])
					continue;
				int rendererIndex = meshText.charMatIndex[i];
				Vector3[] cachedVertices = multiMesh[rendererIndex].vertices;
				int index = meshText.charVertIndex[i];
				Vector3[] vertices = meshText.textInfo.meshInfo[rendererIndex].vertices;

				// Vertices 0 and 2 are opposite corners of the quad, so their midpoint is the
				// character centre.
				Vector3 charPos = (cachedVertices[index] + cachedVertices[index + 2]) * 0.5f;
				for (int v = index; v < index + 4; v++)
				{
					// Each quad is rotated about its own centre, so characters tilt with their
					// point on the circle.
					vertices[v] = rot * (cachedVertices[v] - charPos);
				}
				// Earlier characters get a later window. With 5 characters, i=0 gives 4/6, so
				// extraMove is about 0.17, while the last character starts at 0. The text
				// therefore emerges last character first.
				float invI = (meshText.charCount - 1 - i) / (meshText.charCount + 1f);
				float extraMove = 0.25f * invI;

				float lerp2 = Mathf.InverseLerp(extraMove, 0.75f + extraMove, phoneAnim);

				// While a character flies in, its start point swings 150° around rotator from the
				// source direction.
				Vector3 animPos = rotator + Quaternion.AngleAxis(150f * lerp2, Vector3.forward) * sourceDir;
				Vector3 realNewPos = Vector3.Lerp(animPos, textLocalPos + rot * charPos, lerp2);
				Vector3 addPos2 = realNewPos - charPos;

				// The per-character offset gives each character its own jitter. At rest the
				// amplitude is 0.2 × 0.15 × ±0.5, or ±0.015.
				float perlinOffset = i * 69.513f;
				float randomTime2 = (Time.realtimeSinceStartup - startTime) * 0.85f + perlinOffset;
				Vector3 perlinPos = new Vector3(Mathf.PerlinNoise(randomTime2 + 35.21f, randomTime2 + 587f),
				Mathf.PerlinNoise(randomTime2 + 635.21f, randomTime2 + 958f)) - new Vector3(0.5f, 0.5f);


				for (int v = index; v < index + 4; v++)
				{
					vertices[v] = addPos2 + vertices[v] + charPos + perlinPos * (jumblyness + extraJumble*18f + 0.2f) * 0.15f + addPos;
				}

				Color32[] newVertexColors = meshText.textInfo.meshInfo[rendererIndex].colors32;
				for (int v = 0; v < 4; v++)
				{
					newVertexColors[index + v] = newColor;
				}
			}
			// Pushes the changed vertices and colors back to the mesh.
			meshText.UpdateGeometry();
			meshText.tmp.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);

			yPos -= height * 0.5f;
			return yPos;
		}
	}
}
