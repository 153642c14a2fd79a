/*
 * Reveals the tower text. Show picks the text ID from SisterSet.Amalie, fills it through XmlText,
 * prepares MeshText from the TextMeshPro and starts Anim. Anim first computes per-character
 * centers, spin angles and speeds. Then, each frame, it rewrites the four vertices and colors of
 * every valid character, so the characters fly out from source, spin into place and grow while the
 * font softness sharpens. BlobFade fades in a backing sprite alongside. The per-character arrays
 * are sized MaxChars and reused by every call.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using TMPro;
using UnityEngine;

public class TowerText : MonoBehaviour
{
	/// <summary>
	/// Shader property IDs are looked up once and shared by all instances.
	/// </summary>
	private static readonly int UnderlaySoftness = Shader.PropertyToID("_UnderlaySoftness");
	private static readonly int OutlineSoftness = Shader.PropertyToID("_OutlineSoftness");

	TextMeshPro tmp;
	XmlText xmlText;
	Material fontMat;
	public string amalieID;
	public string laerkeID;

	[Space(10)]
	public Transform source;
	[Space(10)]
	public AnimationCurve growCurve;
	public AnimationCurve dipCurve;

	[Space(10)]
	public bool leftSide;

	[Space(10)]
	public SpriteRenderer blob;

	/// <summary>
	/// Remembers whether the text was shown, so OnEnable restores tmp's state after reactivation.
	/// </summary>
	bool showingText;

	const int MaxChars = 1000;

	readonly MeshText meshText = new MeshText();
	/// <summary>
	/// Holds one entry per character; charCount must not exceed MaxChars.
	/// </summary>
	readonly Vector3[] charOffets = new Vector3[MaxChars];
	readonly float[] charAngles = new float[MaxChars];
	readonly float[] animAccel = new float[MaxChars];

	void Awake()
	{
		tmp = GetComponent<TextMeshPro>();
		xmlText = GetComponent<XmlText>();
		fontMat = GetComponent<MeshRenderer>().material;
	}

	void OnEnable()
	{
		tmp.enabled = showingText;
		blob.enabled = false;
	}

	public void Show()
	{
		showingText = true;
		tmp.enabled = true;
		xmlText.ID = SisterSet.Amalie ? amalieID : laerkeID;
		xmlText.SetText();

		// text animation
		meshText.Setup(tmp);

		StartCoroutine(Anim());
	}

	IEnumerator Anim()
	{
		// source is moved into local space, the same space as the vertices.
		Vector3 localSource = transform.InverseTransformPoint(source.position);

		var meshInfo = meshText.cachedMeshInfo;
		float maxCharRadius = 0;
		float maxDistanceToSource = 0;

		// setup per-char pre-calculated values once
		for (int i = 0; i < meshText.charCount; i++)
		{
			if (!meshText.validChar[i]) continue;

			int meshIndex = meshText.charMatIndex[i];
			Vector3[] vs = meshInfo[meshIndex].vertices;
			var vi = meshText.charVertIndex[i];
			// Vertices vi and vi + 2 are opposite corners of the glyph quad, so their midpoint is
			// its center.
			charOffets[i] = (vs[vi] + vs[vi + 2]) / 2f;
			// Both maxima are squared lengths, so the ratios below compare squared distances.
			maxCharRadius = Mathf.Max(maxCharRadius, charOffets[i].sqrMagnitude);
			maxDistanceToSource = Mathf.Max(maxDistanceToSource, (charOffets[i] - localSource).sqrMagnitude);
		}

		for (int i = 0; i < meshText.charCount; i++)
		{
			if (!meshText.validChar[i]) continue;

			// 0 for center char, 1 for extreme outer char
			float charRadiusLerp = charOffets[i].sqrMagnitude / maxCharRadius;
			// Same ratio for distance to the source. Below, the spin angle runs from 300 degrees
			// at the center to 1020 at the outermost character, plus a random integer from -200 to
			// 199, and is negated when leftSide is set.
			float distToSourceLerp = (charOffets[i] - localSource).sqrMagnitude / maxDistanceToSource;

			// wiggle max by a number between two values
			float absAngle = (300f + 300f * charRadiusLerp * 2.4f);
			// random integer between -200-200
			charAngles[i] = (absAngle + Random.Range(-200, 200)) * (leftSide ? -1 : 1);
			// Speed is the average of 1 and a term based on position: a character on the outer
			// edge nearest the source gets 1 to 1.1, and a central one gets 1.5 to 1.6.
			animAccel[i] = Mathf.Lerp(1f, 2f - (1f - distToSourceLerp) * charRadiusLerp + Random.Range(0f, 0.2f), 0.5f);
		}

		StartCoroutine(BlobFade(tmp));
		float timer = 0f;
		var t = 0f;

		// start animating
		while (t < 1f)
		{
			// At 0.21 per second the timer takes about 4.8 seconds to reach 1. The power curve
			// eases t out, and the loop ends once the clamped timer gives t = 1.
			timer = Mathf.Clamp01(timer + Time.deltaTime * 0.21f);
			t = (1f - Mathf.Pow(1f - timer, 1.1f));
			var lerp = Mathf.SmoothStep(0f, 1f, t);
			// Both softness values fall from 1 to 0 as t².
			fontMat.SetFloat(UnderlaySoftness, 1f - (t * t));
			fontMat.SetFloat(OutlineSoftness, 1f - (t * t));

			var ci = meshText.cachedMeshInfo;

			for (int i = 0; i < meshText.charCount; i++)
			{
				if (!meshText.validChar[i]) continue;

				int meshIndex = meshText.charMatIndex[i];
				Vector3[] baseVerts = ci[meshIndex].vertices;

				var vi = meshText.charVertIndex[i];

				Vector3[] verts = meshText.textInfo.meshInfo[meshIndex].vertices;

				// find the center
				Vector3 offset = (baseVerts[vi] + baseVerts[vi + 2]) / 2f;

				// per-char animation
				float charTimer = Mathf.Clamp01(animAccel[i] * t);
				// Faster characters finish early: with a speed of 1.5, charTimer reaches 1 at t ≈
				// 0.67.
				float charLerp = Mathf.SmoothStep(0f, 1f, charTimer);

				// let per-char lerp lag trail the world lerp
				float charGrowLerp = Mathf.Lerp(charLerp * charLerp * charLerp * charLerp, growCurve.Evaluate(charTimer), 0.2f);
				// Growth blends a quartic ease with growCurve at weight 0.2. The remaining orbit
				// angle fades as (1 − charTimer)⁴.
				float charAngleLerp = (1f - charTimer) * (1f - charTimer) * (1f - charTimer) * (1f - charTimer);

				// mix the lerps then smooth-step final one
				float meanLerp = Mathf.Lerp(charLerp, lerp, 0.25f);
				// source + center offset in space
				Vector3 targetOffset = localSource * Mathf.SmoothStep(1f, 0f, meanLerp)
									   // for dipping text occluded tower... IDC
									   + Vector3.up * dipCurve.Evaluate(meanLerp);
				Vector3 targetChar = targetOffset
				                     // source + (start angle / extent) + (base char offset from center * grow amount)
				                     + Quaternion.AngleAxis(charAngles[i] * charAngleLerp, Vector3.forward) * charOffets[i] *
				                     charGrowLerp;

				// Glyphs start at 2.5 times size and settle to 1.
				var fontSize = Mathf.Lerp(2.5f, 1f, charLerp * charLerp);

				// per char rotation
				Quaternion ch = Quaternion.AngleAxis(charAngles[i] * (1f - charTimer) * (1f - charTimer) * 0.7f, Vector3.forward);

				// Each glyph's four vertices are rotated about its own center by angle × (1 −
				// charTimer)² × 0.7, scaled, and placed at targetChar.
				for (int j = vi; j < vi + 4; j++)
					verts[j] = targetChar
					           // centered rotation
					           + ch * (baseVerts[j] - offset) * fontSize;

				// alpha
				var color = new Color(charLerp, charLerp, charLerp, charLerp);
				// All four channels equal charLerp, so each glyph fades in from transparent black
				// to opaque white.
				Color32[] vertexColors = meshText.textInfo.meshInfo[meshIndex].colors32;
				for (int j = 0; j < 4; j++)
					vertexColors[vi + j] = color;
			}

			// Vertex positions are pushed first, then colors, each frame.
			meshText.UpdateGeometry();
			meshText.tmp.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);
			yield return null;
		}
	}

	Vector3 CharWiggle(float offset)
	{
		var t = Time.time;

		return new Vector3(Mathf.Lerp(-1, 1, Mathf.PerlinNoise(t + offset * 476.2f, 0.5547f)),
						   Mathf.Lerp(-1, 1, Mathf.PerlinNoise(t + offset * 8776.2f, 0.5547f)));
	}

	/// <summary>
	/// The blob is centered on the text, scaled to 90% of its mesh bounds, and fades over the same
	/// 0.21-per-second clock as Anim.
	/// </summary>
	IEnumerator BlobFade(TextMeshPro tmp)
	{
		blob.enabled = true;
		blob.transform.position = tmp.transform.position;
		blob.transform.localScale = tmp.mesh.bounds.size * 0.9f;

		var t = 0f;

		while (t < 1f)
		{
			t += Time.deltaTime * 0.21f;
			// Alpha stays 0 until t = 0.3 and reaches 0.65 at t = 0.8, about 1.4 and 3.8 seconds
			// in.
			blob.color = new Color(1, 1, 1, Mathf.SmoothStep(0, 0.65f, (t - 0.3f) * 2));
			yield return null;
		}
	}
}
