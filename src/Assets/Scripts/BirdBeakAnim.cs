/*
 * Plays a mechanical bird's beep sequence when it is tapped after the name wheel puzzle is solved:
 * twelve short and long beak pulses, each started as its own BeakMorse coroutine at set intervals.
 * currentCall is the shared state, and an odd value means a sequence is running. Each call to
 * SequenceBreakable starts a sequence or, if one is running, cancels it by making the value even.
 * While singing, the static NoTapWhileSinging blocks swiping through CanSwipe, and Update speeds
 * up the gears and twitches.
 */
using System.Collections;
using UnityEngine;

public class BirdBeakAnim : TapUpCollider, IAllowSwiping
{
	public MechBeak mechBeak;

	[Space(10)]
	public GearTurn[] gears;
	public GearTwitch[] twitches;

	[Space(10)] 
	
	public SpriteRenderer eyeLight;

	public static bool NoTapWhileSinging;

	[Space(10)]

	public float shortTime;
	public float longTime;

	[Space(10)]

	public float shortWait;
	public float longWait;

	[Space(10)]

	public float timeDown;

	[Space(10)]
	
	public VerticalSwipeCam cam;
	
	private bool isActive;

	private int currentCall;

	private float lastPlayTime;

	private void Awake()
	{
		eyeLight.color = new Color(1,1,1,0);
		cam.SetSwipeAllow(this);
	}

	private void Update()
	{
		if (Application.isEditor && Input.GetKeyDown(KeyCode.B))
		{
			StartCoroutine(SequenceBreakable());
		}

		// Gears run at full speed during a sequence and at 0.15 otherwise.
		var multi = currentCall % 2 == 1 ? 1 : 0.15f;
		for (var i = 0; i < gears.Length; i++)
		{
			gears[i].multi = multi;
		}
		for (var i = 0; i < twitches.Length; i++)
		{
			twitches[i].multi = multi;
		}
	}

	protected override void TapReaction()
	{
		if (WheelNameManager.IsSolved)
		{
			StartCoroutine(SequenceBreakable());
		}
	}

	private IEnumerator BeakMorse(bool shortMorse)
	{
		Singleton<AudioManager>.Instance.TriggerEvent(shortMorse ? "morse_bird_beep_short_start" : "morse_bird_beep_long_start", gameObject);

		float time = 0;

		// Each ramp takes 1/timeDown seconds, so the beak opens, holds for shortTime or longTime,
		// then closes; only long pulses fade the eye light.
		while (time < 1)
		{
			time += Time.deltaTime * timeDown;

			mechBeak.Animate(time);
			
			if (!shortMorse) eyeLight.color = new Color(1,1,1,time);
			
			yield return null;
		}
		
		yield return new WaitForSeconds(shortMorse ? shortTime : longTime);

		Singleton<AudioManager>.Instance.TriggerEvent(shortMorse ? "morse_bird_beep_short_stop" : "morse_bird_beep_long_stop", gameObject);

		time = 0;

		while (time < 1)
		{
			time += Time.deltaTime * timeDown;

			mechBeak.Animate(1-time);
			
			if (!shortMorse) eyeLight.color = new Color(1,1,1,1-time);
			
			yield return null;
		}
	}
		
	private IEnumerator SequenceBreakable()
	{
		currentCall++;

		// An even value here means a sequence was running. Changing currentCall makes that
		// sequence's checks and WaitFor stop it, though a pulse already started plays out.
		if (currentCall % 2 == 0)
		{
			NoTapWhileSinging = false;
			yield break;
		}

		var currentTime = Time.realtimeSinceStartup;
		// Real-time debounce: after a start at 10.0 s, a tap at 10.5 cancels, one at 10.8 is
		// undone and ignored, and one at 11.2 starts a new sequence.
		if (currentTime - lastPlayTime < 1f)
		{
			currentCall--;
			yield break;
		}

		lastPlayTime = currentTime;
		
		var myCall = currentCall;
		NoTapWhileSinging = true;

		cam.AnimateToHeight(1f);
		
		StartCoroutine(BeakMorse(true));
		// Pulses are not awaited, so a wait shorter than a pulse lets the next pulse overlap it.
		yield return WaitFor(shortWait);
		if (myCall != currentCall)
		{
			yield break;
		}
		StartCoroutine(BeakMorse(false));
		yield return WaitFor(longWait);
		if (myCall != currentCall)
		{
			yield break;
		}
		StartCoroutine(BeakMorse(true));
		yield return WaitFor(shortWait);
		if (myCall != currentCall)
		{
			yield break;
		}
		StartCoroutine(BeakMorse(false));
		yield return WaitFor(longWait);
		if (myCall != currentCall)
		{
			yield break;
		}
		StartCoroutine(BeakMorse(false));
		yield return WaitFor(longWait);
		if (myCall != currentCall)
		{
			yield break;
		}
		StartCoroutine(BeakMorse(false));
		yield return WaitFor(longWait);
		if (myCall != currentCall)
		{
			yield break;
		}
		StartCoroutine(BeakMorse(true));
		yield return WaitFor(shortWait);
		if (myCall != currentCall)
		{
			yield break;
		}
		StartCoroutine(BeakMorse(true));
		yield return WaitFor(shortWait);
		if (myCall != currentCall)
		{
			yield break;
		}
		StartCoroutine(BeakMorse(false));
		yield return WaitFor(longWait);
		if (myCall != currentCall)
		{
			yield break;
		}
		StartCoroutine(BeakMorse(false));
		yield return WaitFor(longWait);
		if (myCall != currentCall)
		{
			yield break;
		}
		StartCoroutine(BeakMorse(false));
		yield return WaitFor(longWait);
		if (myCall != currentCall)
		{
			yield break;
		}
		StartCoroutine(BeakMorse(true));
		yield return WaitFor(shortWait);
		if (myCall != currentCall)
		{
			yield break;
		}

		GetComponent<BoxCollider>().enabled = true;
		NoTapWhileSinging = false;
		// Returns the count to even so the next tap starts a fresh sequence instead of cancelling.
		if (myCall == currentCall)
		{
			currentCall++;
		}
	}

	private IEnumerator WaitFor(float time)
	{
		var myCall = currentCall;
		float t = 0;
		// Ends early when currentCall changes, which lets a cancel cut the current wait short.
		while (t < time && myCall == currentCall)
		{
			t += Time.deltaTime;
			yield return null;
		}
	}

	public bool CanSwipe ()
	{
		return !NoTapWhileSinging;
	}
}
