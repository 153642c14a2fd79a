/*
 * Previews a sprite bursting into specks. On enable it wraps each child renderer under specGroup
 * and colors it from the sprite pixel beneath. Each Update maps animLerp to speck movement, spin,
 * size, fade and a shift toward magicColor while the source sprite fades out. Space replays the
 * effect with new random values.
 */
using UnityEngine;

public class SpeckAnim : MonoBehaviour
{
	public SpriteRenderer sR;

	private Sprite sprite;
	private Texture2D tex;

	public Color magicColor;
	public float maxSize;
	public float maxMagic;

	public Transform specGroup;

	[Space(height = 10)]
	[Range(0, 1)]
	public float animLerp;

	public bool playIt;
	public bool reverse;

	private SpeckTrans[] specks;

	private void OnEnable()
	{
		sprite = sR.sprite;
		tex = sprite.texture;

		SpriteRenderer[] specArray = specGroup.GetComponentsInChildren<SpriteRenderer>();
		specks = new SpeckTrans[specArray.Length];
		for (int i = 0; i < specArray.Length; i++)
		{
			specks[i] = new SpeckTrans(specArray[i], magicColor);
			specks[i].SetColor(IntersectsSprite(specArray[i].transform.position));
		}
	}

	private Color IntersectsSprite(Vector3 pos)
	{
		// The world point becomes sprite-local units and then pixels counted from the texture
		// center; points outside the sprite rect return transparent black.
		Vector3 vectorInSpriteSpace = sR.worldToLocalMatrix.MultiplyPoint3x4(pos);
		Rect rect = sprite.textureRect;

		float ppu = sprite.pixelsPerUnit;
		float texWidthHalf = tex.width * 0.5f;
		float texHeightHalf = tex.height * 0.5f;

		int pixelX = (int)(vectorInSpriteSpace.x * ppu + texWidthHalf);
		int pixelY = (int)(vectorInSpriteSpace.y * ppu + texHeightHalf);

		if (pixelX < 0 ||
			pixelX < rect.x ||
			pixelX >= Mathf.FloorToInt(rect.xMax))
			return new Color();
		if (pixelY < 0 ||
			pixelY < rect.y ||
			pixelY >= Mathf.FloorToInt(rect.yMax))
			return new Color();

		return tex.GetPixel(pixelX, pixelY);
	}

	private void Update()
	{
		if (playIt)
		{
			// Clamping stops playback at either end, and a full run at 0.75 per second takes about
			// 1.33 seconds.
			animLerp = Mathf.Clamp01(animLerp + Time.deltaTime * (reverse ? -1 : 1) * 0.75f);
		}

		if (playIt && Input.GetKeyDown(KeyCode.Space))
		{
			for (int i = 0; i < specks.Length; i++)
			{
				specks[i].Randomize();
			}
			// Restarts from the end that matches the direction.
			animLerp = reverse ? 1 : 0;
		}

		// SmoothStep saturates once animLerp reaches about 0.107, so magicLerp reaches maxMagic
		// there.
		float magicLerp = Mathf.Pow(Mathf.SmoothStep(0, 1, animLerp * 6.25f * 1.5f), 3) * maxMagic;
		// Specks start fading at animLerp 0.1, and this input reaches 1 near 0.74, before each
		// speck's own fadeSpeed is applied.
		float speckAlpha = Mathf.Clamp01(animLerp - 0.1f) * (1 / 0.9f) * 1.4f;

		for (int i = 0; i < specks.Length; i++)
		{
			specks[i].SetLerps(animLerp, magicLerp, animLerp * maxSize, speckAlpha);
		}

		sR.color = new Color(1, 1, 1, 1 - Mathf.Clamp01(animLerp - 0.035f) * (1 / 0.965f) * 6.25f * 2.5f);
	}

	/// <summary>
	/// Per-speck state: startPos is fixed at creation, while Randomize picks a new spin, new speeds
	/// and a flight direction two units long.
	/// </summary>
	private class SpeckTrans
	{
		private readonly Transform transform;
		private readonly SpriteRenderer renderer;
		private readonly GameObject gameObject;

		private float spin;

		private Color color;
		private readonly Quaternion startRot;
		public readonly Vector3 startPos;

		private readonly Color magicColor;

		private Vector3 dir;
		private Vector3 sinDir;

		private float fadeSpeed;
		public float magicSpeed;

		private AnimationCurve animCurve;

		public SpeckTrans(SpriteRenderer renderer, Color magicColor)
		{
			this.renderer = renderer;
			transform = renderer.transform;
			gameObject = transform.gameObject;

			this.magicColor = magicColor;

			startPos = transform.position;

			Randomize();

			transform.localRotation = startRot =
				Quaternion.AngleAxis(Random.Range(0, 360), Vector3.forward);
			renderer.color = new Color(color.r, color.g, color.b, 0);
		}

		public void Randomize()
		{
			spin = Random.Range(60f, 200f) * (Random.Range(0, 2) == 0 ? -1 : 1);
			fadeSpeed = Random.Range(1f, 2);
			magicSpeed = Random.Range(0.5f, 1.5f);
			dir = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.forward) *
					Vector3.up * 2;
			renderer.color = new Color(color.r, color.g, color.b, 0);
		}

		public void SetLerps(float animLerp, float magicLerp, float sizeLerp, float fadeLerp)
		{
			// A cubic ease-out followed by SmoothStep from 1 to 0 makes alpha fall fast, e.g.
			// input 0.5 gives 0.875 and an alpha of about 0.04.
			float fadeAlphaLerp = Mathf.SmoothStep(1, 0, 1 - Mathf.Pow(1 - Mathf.Clamp01(fadeLerp * fadeSpeed), 3));
			// magicLerp times magicSpeed can exceed 1, but Mathf.Lerp clamps, so the color stops
			// at magicColor.
			renderer.color = new Color(Mathf.Lerp(color.r, magicColor.r, magicLerp * magicSpeed),
										Mathf.Lerp(color.g, magicColor.g, magicLerp * magicSpeed),
										Mathf.Lerp(color.b, magicColor.b, magicLerp * magicSpeed),
										fadeAlphaLerp);
			transform.position = startPos + dir * animLerp;

			transform.rotation = startRot * Quaternion.AngleAxis
				(spin * animLerp, Vector3.forward);
			transform.localScale = Vector3.one * sizeLerp;
		}

		/// <summary>
		/// SetGoal must be called first, since it supplies the curve and aims dir at the goal.
		/// </summary>
		public void SetRavenLerps(float animLerp, float sizeLerp, float fadeLerp)
		{
			renderer.color = color.SetA(fadeLerp);
			transform.position = startPos + dir * animCurve.Evaluate(animLerp * magicSpeed);

			transform.rotation = startRot * Quaternion.AngleAxis
				(spin * animLerp, Vector3.forward);
			transform.localScale = Vector3.one * sizeLerp * Mathf.Lerp(1, magicSpeed, 0.5f);
		}

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
			if (active) Randomize();
		}

		public void SetGoal(Transform goal, AnimationCurve moveCurve)
		{
			dir = goal.position - startPos;
			animCurve = moveCurve;
		}

		public void SetColor(Color color)
		{
			this.color = color;
		}

		public void SetDepth(int depth)
		{
			renderer.sortingOrder = depth + 100;
		}
	}
}
