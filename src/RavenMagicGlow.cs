/*
 * Overlays a glowing-eye sprite on the parent renderer and makes it and the beak ray pulse.
 * StartGlowing opens the beak and runs a coroutine that raises glowyness to 1 over about a second,
 * holds it for 1.2 seconds, then drops it ten times faster. Each LateUpdate copies transforms,
 * sizes the ray by the beak's lerp and sets alphas from glowyness.
 */
using UnityEngine;

public class RavenMagicGlow : MonoBehaviour
{
	public Sprite eyeGlow;

	public SpriteRenderer parent;
	public SpriteRenderer beakRay;
	public Transform beakLight;
	public Transform rayScaler;
	public Transform beakLightParent;
	public Raven_Beak beak;

	private SpriteRenderer eyeSR;
	private Transform eyeTransform;
	private float glowyness;

	private void Start()
	{
		PutThingThere();
	}

	private void PutThingThere()
	{
		eyeTransform = new GameObject("GlowEyes").transform;
		eyeTransform.SetParent(parent.transform, false);
		// Parenting to the parent renderer first places the eye at that renderer's origin.
		// Reparenting with the world position kept then moves it under this object without
		// shifting it.
		eyeTransform.SetParent(transform, true);
		eyeSR = eyeTransform.gameObject.AddComponent<SpriteRenderer>();
		eyeSR.sortingOrder = parent.sortingOrder + 2;
		eyeSR.sprite = eyeGlow;
	}

	private void LateUpdate()
	{
		eyeTransform.position = parent.transform.position;
		eyeTransform.rotation = parent.transform.rotation;
		beakLight.position = beakLightParent.position;
		beakLight.rotation = beakLightParent.rotation;
		beakLight.localScale = beakLightParent.localScale;
		rayScaler.localScale = new Vector3(1, beak.lerp, 1);
		rayScaler.localEulerAngles = new Vector3(0, 0, beak.lerp * 8.5f);

		// The flicker stays roughly between 0.2 and 0.6, since PerlinNoise mostly returns 0 to 1.
		float colorLerp = Mathf.PerlinNoise(Time.realtimeSinceStartup * 6, 0.35f) * 0.4f + 0.2f;
		eyeSR.color = new Color(1, 1, 1, glowyness * colorLerp);
		beakRay.color = new Color(1, 1, 1, beak.lerp * glowyness * colorLerp);
	}

	public void StartGlowing()
	{
		beak.OpenYourBeak();
		StartCoroutine(GlowyGlow());
	}

	private System.Collections.IEnumerator GlowyGlow()
	{
		glowyness = 0;
		while (glowyness < 1)
		{
			glowyness += Time.deltaTime;
			yield return null;
		}

		yield return new WaitForSeconds(1.2f);

		while (glowyness > 0)
		{
			glowyness -= Time.deltaTime * 10;
			yield return null;
		}
	}
}
