/*
 * Dissolves the raven sprite rig into colored specks that fly to a goal. SetUpSpecks scatters
 * jittered grid points, finds the topmost opaque raven pixel under each point by reading the
 * paired sample texture, and spawns a speck tinted from that pixel. VanishIntoClock sends the
 * specks toward goal while a coroutine fades the raven and its shadow, then hides them and clears
 * VanishingAnim and CutScene.IsPlaying.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class RavenSpecks : MonoBehaviour
{
	public GameObject raven;
	public RavenSampleSprites sampleSprites;

	[Space(height = 10)]
	public int gridPointCount;

	public float gridSize;

	public Material ravenMat;

	[Space(height = 10)]
	public Transform speckGroup;

	[Space(height = 10)]
	public Transform goal;

	public AnimationCurve moveCurve;
	public AnimationCurve alphaCurve;
	public AnimationCurve sizeCurve;

	[Space(height = 10)]
	public SpriteRenderer ravenShadow;

	public List<RavenSpeck> activeSpecs;

	public SpriteInfo[] spriteInfos;

	public static bool VanishingAnim;

	private static readonly int Ambient = Shader.PropertyToID("_Ambient");
	private static readonly int Brightening = Shader.PropertyToID("_Brightening");
	private static Dictionary<Sprite, Sprite> spritePair;

	private void Awake()
	{
		// The curves are static on RavenSpeck, so they are set here before any speck animates.
		RavenSpeck.SetCurves(moveCurve, sizeCurve, alphaCurve);
		if (ClockShopClockManager.SuckedInRaven)
		{
			ravenShadow.enabled = false;
			raven.SetActive(false);
		}
	}

	public void SetUpSpecks()
	{
		// DestroyImmediate lowers childCount inside the loop; a deferred Destroy would leave it
		// unchanged and the loop would never end.
		while (speckGroup.childCount > 0)
		{
			DestroyImmediate(speckGroup.GetChild(0).gameObject);
		}

		Color ambientColor = ravenMat.GetColor(Ambient);
		float brightness = ravenMat.GetFloat(Brightening);

		// The map is rebuilt on each call and must exist before any SpriteInfo is built. Sample
		// needs at least as many entries as source, and Add throws on a duplicate source sprite.
		spritePair = new Dictionary<Sprite, Sprite>(sampleSprites.source.Length);
		for (int i = 0; i < sampleSprites.source.Length; i++)
		{
			spritePair.Add(sampleSprites.source[i], sampleSprites.sample[i]);
		}

		SpriteRenderer[] allSprtR = raven.GetComponentsInChildren<SpriteRenderer>(includeInactive: true);
		var spriteList = new List<SpriteInfo>();
		for (int i = 0; i < allSprtR.Length; i++)
		{
			// Renderers named with CTRL or using Bone sprites are skipped. Every other sprite must
			// have a pair in spritePair.
			if (!allSprtR[i].name.Contains("CTRL") &&
				!allSprtR[i].sprite.name.Contains("Bone")
			)
			{
				spriteList.Add(new SpriteInfo(allSprtR[i]));
			}
		}
		spriteInfos = spriteList.ToArray();

		// Spacing between grid points, e.g. gridPointCount 11 and gridSize 5 give 0.5 units across
		// a square centered on this object.
		float distance = 1f / (gridPointCount - 1) * gridSize;
		Vector3 bottomLeft = new Vector3(gridSize * -0.5f, gridSize * -0.5f) + transform.position;

		GameObject specFab = Resources.Load<GameObject>("Speck");
		activeSpecs = new List<RavenSpeck>();
		Color mainColor = Color.black;
		Color compColor = Color.black;
		int spriteInfoLength = spriteInfos.Length;

		for (int y = 0; y < gridPointCount; y++)
		{
			for (int x = 0; x < gridPointCount; x++)
			{
				var checkPos = new Vector3(x * distance + bottomLeft.x, y * distance + bottomLeft.y, 0);

				//randomize pos within grid square
				var randomize = new Vector3
					(Random.Range(-1f, 1f) * distance * 0.5f,
					Random.Range(-1f, 1f) * distance * 0.5f, 0);

				var specPos = checkPos + randomize;

				int order = int.MinValue;
				SpriteRenderer sR = null;

				// Keeps the hit with the highest sortingOrder; sprites not above the best so far
				// skip the pixel test, so a tie keeps the first found.
				for (int sI = 0; sI < spriteInfoLength; sI++)
				{
					if (order >= spriteInfos[sI].sortingOrder) continue;

					if (IntersectsSprite(spriteInfos[sI], specPos, out compColor))
					{
						order = spriteInfos[sI].sortingOrder;
						mainColor = compColor;
						sR = spriteInfos[sI].sR;
					}
				}

				if (order != int.MinValue)
				{
					var speckObject = Instantiate(specFab, speckGroup, true);

					speckObject.transform.position = specPos.Z(sR.transform.position.z);

					// Brightens each channel as 1-(1-c)^brightness and then tints it by the
					// ambient color, e.g. c 0.5 with brightness 2 gives 0.75.
					Color finalColor = new Color(Mathf.Clamp01(1f - Mathf.Pow(1f - mainColor.r, brightness)),
															Mathf.Clamp01(1f - Mathf.Pow(1f - mainColor.g, brightness)),
															Mathf.Clamp01(1f - Mathf.Pow(1f - mainColor.b, brightness)),
														  mainColor.a)
													  * ambientColor;

					var speck = new RavenSpeck(speckObject.GetComponent<SpriteRenderer>(), finalColor, sR);
					activeSpecs.Add(speck);
				}
			}
		}
	}

	public void VanishIntoClock()
	{
		// Start points are recomputed from the parents, so the specks leave from where the raven
		// currently is.
		for (int i = activeSpecs.Count, a = 0; a < i; a++) activeSpecs[a].Spawn(goal);

		StartCoroutine(VanishAnim());
	}

	private IEnumerator VanishAnim()
	{
		VanishingAnim = true;
		int speckloop = activeSpecs.Count;
		int spriteloop = spriteInfos.Length;
		float shadowAlpha = ravenShadow.color.a;

		float lerp = 0;

		// lerp runs from 0 to 2 at 0.45 per second, about 4.4 seconds, and each speck scales it by
		// its own speeds.
		while (lerp < 2)
		{
			lerp += Time.deltaTime * 0.45f;

			ravenShadow.color = new Color(1, 1, 1, Mathf.SmoothStep(shadowAlpha, 0, lerp));

			for (int i = 0; i < speckloop; i++) activeSpecs[i].SetRavenLerps(lerp);
			// Sprites stay opaque until lerp 0.035 and reach zero alpha near 0.097.
			float alpha = 1 - Mathf.Clamp01(lerp - 0.035f) * (1 / 0.965f) * 6.25f * 2.5f;
			for (int i = 0; i < spriteloop; i++) spriteInfos[i].sR.color = spriteInfos[i].sR.color.SetA(alpha);
			yield return null;
		}

		raven.gameObject.SetActive(false);

		for (int i = 0; i < speckloop; i++) activeSpecs[i].SetActive(false);

		VanishingAnim = false;
		CutScene.IsPlaying = false;
	}

	/// <summary>
	/// Per-renderer data for pixel hit tests, with the matrix captured once at construction.
	/// </summary>
	[System.Serializable]
	public class SpriteInfo
	{
		public SpriteRenderer sR;

		[System.NonSerialized]
		public Texture2D texture;

		public float pixelsPerUnit;

		public float texWidth;
		public float texHeight;

		public int sortingOrder;

		public int texMinX;
		public int texMinY;

		public int texMaxX;
		public int texMaxY;

		public Vector3 offset;

		public Matrix4x4 matrix;
		public bool enabled;

		public SpriteInfo(SpriteRenderer sR)
		{
			this.sR = sR;
			sortingOrder = sR.sortingOrder;

			var sprite = spritePair[sR.sprite];
			var sTexture = sprite.texture;
			texture = sTexture;

			var rect = sprite.textureRect;

			pixelsPerUnit = sprite.pixelsPerUnit;
			texWidth = sTexture.width;
			texHeight = sTexture.height;
			offset = new Vector3
				(sprite.pivot.x / sTexture.width - 0.5f,
				sprite.pivot.y / sTexture.height - 0.5f);
			texMinX = Mathf.FloorToInt(rect.xMin);
			texMinY = Mathf.FloorToInt(rect.yMin);
			texMaxX = Mathf.FloorToInt(rect.xMax);
			texMaxY = Mathf.FloorToInt(rect.yMax);

			UpdateMatrix();
		}

		private void UpdateMatrix()
		{
			// A disabled renderer keeps the default matrix, and IntersectsSprite rejects it.
			enabled = sR.enabled;
			if (enabled) matrix = sR.worldToLocalMatrix;
		}
	}

	private static bool IntersectsSprite(SpriteInfo sI, Vector3 pos, out Color color)
	{
		if (!sI.enabled)
		{
			color = new Color(0, 0, 0, 0);
			return false;
		}

		Vector3 vector = sI.matrix.MultiplyPoint3x4(pos);
		// Local units times pixels per unit, shifted from the texture center by the pivot, e.g. x
		// 0.5 at 100 ppu on a 256-wide texture with offset 0 gives pixel 178.
		int pixelX = (int)(vector.x * sI.pixelsPerUnit + sI.texWidth * 0.5f + sI.offset.x * sI.texWidth);
		int pixelY = (int)(vector.y * sI.pixelsPerUnit + sI.texHeight * 0.5f + sI.offset.y * sI.texHeight);

		// Pixels outside the sprite's rect within its texture count as misses.
		if (pixelX < 0 ||
			pixelX < sI.texMinX ||
			pixelX >= sI.texMaxX)
		{
			color = new Color(0, 0, 0, 0);
			return false;
		}
		if (pixelY < 0 ||
			pixelY < sI.texMinY ||
			pixelY >= sI.texMaxY)
		{
			color = new Color(0, 0, 0, 0);
			return false;
		}

		color = sI.texture.GetPixel(pixelX, pixelY);
		if (color.a > 0) return true;

		return false;
	}
}
