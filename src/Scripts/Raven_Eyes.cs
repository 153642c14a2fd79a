/*
 * Runs the blink loop by swapping the open and closed eye sprites after randomized intervals.
 * After each switch, blinkTiming.x is how long the eyes stay open and blinkTiming.y how long they
 * stay closed, each varied by up to plus or minus randomness of itself. Every closing starts a
 * small head motion written to the static readPose that Raven_Head reads. After a random one to
 * three blinks, the motion also eases the head lean angle. StopBlinking lets a blink in progress
 * end and then keeps the eyes open.
 */
using System.Collections;
using UnityEngine;

public class Raven_Eyes : MonoBehaviour
{
	public SpriteRenderer open;
	public SpriteRenderer closed;

	[Space(10)]
	public Vector2 blinkTiming;
	[Range(0f, 1f)]
	public float randomness;

	[Space(10)]
	public Raven_HeadLean lean;

	float animTime;
	float goalTime;

	[Space(10f)]
	public float animSpeed;

	public static readonly HeadNeckPose readPose = new HeadNeckPose();

	int call;

	int blinksUntilHeadTurn;
	int headTurnBlinks;

	bool eyesOpen;
	bool stoppedBlinking;

	private void OnEnable()
	{
		// eyesOpen starts false and goalTime starts 0, so the closed sprite shows first and the
		// first Update opens the eyes.
		SetEyes();
		ResetTurnBlinks();
	}

	private void SetEyes()
	{
		open.enabled = eyesOpen;
		closed.enabled = !eyesOpen;
	}

	private void Update()
	{
		if (stoppedBlinking && eyesOpen)
			return;

		animTime += Time.deltaTime;

		if (animTime >= goalTime)
		{
			eyesOpen = !eyesOpen;
			SetEyes();
			animTime = 0f;
			float nextTime = eyesOpen ? blinkTiming.x : blinkTiming.y;

			// With nextTime 4 and randomness 0.25, the interval falls between 3 and 5 seconds.
			float random = Random.Range(nextTime * -randomness, nextTime * randomness);
			goalTime = nextTime + random;

			if (!eyesOpen)
			{
				headTurnBlinks++;
				if (headTurnBlinks >= blinksUntilHeadTurn)
				{
					StartCoroutine(QuickBlinkMove(true));
					ResetTurnBlinks();
				}
				else
				{
					StartCoroutine(QuickBlinkMove(false));
				}
			}
		}
	}

	IEnumerator QuickBlinkMove(bool turnHead)
	{
		call++;
		int thisCall = call;

		float startHeadLean = lean.angle;
		float endHeadLean = Random.Range(-1f, 1f);

		float startRot = readPose.headAngle;
		// Both arguments are ints, so this picks a whole degree from -10 to 9.
		float endRot = Random.Range(-10, 10);
		float actualMotion = Random.Range(0.25f, 1f);
		float lerp = 0f;

		while (lerp < 1f && call == thisCall)
		{
			lerp += Time.deltaTime * animSpeed;

			float animLerp = Mathf.SmoothStep(0f, 1f, lerp);
			// Raising actualMotion to the fourth power shrinks the motion sharply: 0.5 moves only
			// 0.0625 of the way to endRot.
			readPose.headAngle = Mathf.LerpAngle(startRot, endRot, animLerp * Mathf.Pow(actualMotion, 4f));
			// The neck counter-rotates by the same amount, so the combined head and neck offset
			// from blinking cancels out.
			readPose.neckAngle = -readPose.headAngle;

			if (turnHead)
			{
				lean.angle = Mathf.SmoothStep(startHeadLean, endHeadLean, lerp);
			}

			yield return null;
		}
	}

	void ResetTurnBlinks()
	{
		blinksUntilHeadTurn = Random.Range(1, 4);
		headTurnBlinks = 0;
	}

	public void StopBlinking()
	{
		stoppedBlinking = true;
	}
}
