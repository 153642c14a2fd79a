/*
 * Turns the lamp on once, when a tap starts on the switch collider, and makes the glow and shine
 * sprites flicker whenever asked. SwitchedOn is static and is saved as soon as it changes.
 * OnEnable reads it so the glow sprites match the lamp state, and Moth also reads it in Awake.
 */
using UnityEngine;
public class LightBulbSwitch : MonoBehaviour
{
	public Collider2D switchColl;
	public Moth moth;

	[SpaceAttribute(10)]
	public SpriteRenderer bulbGlow;
	public SpriteRenderer shine;
	float bulbGlowAlpha;
	Color shineTint;

	[SpaceAttribute(10)]
	public LampSwitch lampSwitch;

	public static bool SwitchedOn = false;

	void Awake()
	{
		// Keeps the authored glow alpha and shine colour so that each flicker can restore them at
		// the end.
		bulbGlowAlpha = bulbGlow.color.a;
		shineTint = shine.color;
	}

	void OnEnable()
	{
		Controll.onTappedColliders2D += onTappedColliders2D;
		shine.enabled = 
		bulbGlow.enabled =  SwitchedOn;
	}

	void OnDisable()
	{
		Controll.onTappedColliders2D -= onTappedColliders2D;
	}

	void onTappedColliders2D(Collider2D[] colliders, int hits, bool tapStart)
	{
		// Once SwitchedOn is set, later taps on the switch are ignored.
		if (tapStart && !SwitchedOn)
		{
			for (int i = 0; i < hits; i++)
			{
				if (colliders[i] == switchColl)
				{
					SwitchedOn = true;
					SaveSystem.Save();
					lampSwitch.SwitchIt();

					Singleton<AudioManager>.Instance.TriggerEvent("steam_bulb_turn_on", gameObject);
					
					moth.ComeIn();
					shine.enabled = 
					bulbGlow.enabled = true;
					StartCoroutine(Flicker(0.4f));
				}
			}
		}
	}

	public void Hit()
	{
		StartCoroutine(Flicker(Random.Range(0.2f, 0.5f)));
	}

	System.Collections.IEnumerator Flicker(float length)
	{
		float time = Time.realtimeSinceStartup;
		Singleton<AudioManager>.Instance.TriggerEvent("steam_bulb_flicker", gameObject);

		// Timed in real time, so the flicker length is not affected by the time scale.
		while (Time.realtimeSinceStartup < time + length)
		{
			float intensity = Random.Range(0.5f, 1.0f);
			bulbGlow.color = bulbGlow.color.A(bulbGlowAlpha * intensity);

			// The shine dims half as much as the glow: a glow intensity of 0.5 becomes 0.75 for
			// the shine.
			intensity = Mathf.Lerp(1.0f, intensity, 0.5f);
			shine.color = new Color(shineTint.r * intensity, shineTint.g * intensity, shineTint.b * intensity, 1);
			yield return new WaitForSeconds(Random.Range(0.05f, 0.2f));
		}

		bulbGlow.color = bulbGlow.color.A(bulbGlowAlpha);
		shine.color = shineTint;
	}
}
