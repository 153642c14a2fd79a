/*
 * Plays a music-box tune from rotation. Each LateUpdate it measures how far the object turned
 * about z since the last frame, smooths that value and adds it to melodyAngle, which wraps at
 * melodyAngleLength. When melodyAngle moves into a new segment of melodySounds, the audio event
 * for that segment fires.
 */
using System;
using UnityEngine;

public class JackMelody : MonoBehaviour
{
	public float[] melodySounds;

	[Space(10)]
	public float melodyAngle;
	public float endGap;

	private Quaternion lastRot;

	public float melodyAngleLength;

	private float smoothAngle;
	private float mapSpeed;

	[System.Serializable]
	public class MiraClass
	{
		public float number;
	}

	public MiraClass miraClass;

	public int currentSound;

	public float handleSpeed;

	private void Awake()
	{
		lastRot = transform.localRotation;
		// melodySounds holds ascending start angles, and the loop length is the last start plus
		// endGap: {0, 30, 60} with endGap 20 gives 80.
		melodyAngleLength = melodySounds[melodySounds.Length - 1] + endGap;
		currentSound = 0;
	}

	private void LateUpdate()
	{
		var rot = transform.localRotation;

		var lastUp = lastRot * Vector3.up;
		var currentUp = rot * Vector3.up;

		var dQ = Quaternion.FromToRotation(lastUp, currentUp);

		var angle = dQ.eulerAngles.z;

		// Maps the 0..360 Euler angle to a signed turn, so 350 becomes -10 and turning backwards
		// plays the tune backwards.
		if (angle > 180)
		{
			angle = -(360 - angle);
		}

		// The smoothed value decays toward zero instead of stopping at once, so the melody keeps
		// drifting briefly after the handle stops.
		smoothAngle = Mathf.Lerp(smoothAngle, angle, Time.deltaTime * 10);

		melodyAngle = Mathf.Repeat(melodyAngle + smoothAngle, melodyAngleLength);

		var matchingSound = GetMatchingSound();

		if (currentSound != matchingSound)
		{
			currentSound = matchingSound;
			// Index 1 maps to the event ending in 02.
			var eventName = "jib_music_box_part_" + (currentSound + 1).ToString("D2");

			AudioManager.Instance.TriggerEvent(eventName, gameObject);
		}

		lastRot = rot;
	}

	/// <summary>
	/// Returns the last segment whose start is not above melodyAngle: with {0, 30, 60}, 45 gives 1
	/// and 70 gives 2, and an angle below the first start wraps to the last index.
	/// </summary>
	private int GetMatchingSound()
	{
		for (int i = 0; i < melodySounds.Length; i++)
		{
			if (melodySounds[i] > melodyAngle)
			{
				return (int)Mathf.Repeat(i - 1, melodySounds.Length);
			}
			if (i == melodySounds.Length - 1)
			{
				return melodySounds.Length - 1;
			}
		}
		return 0;
	}

	private float Map(float value, float inMin, float inMax, float outMin, float outMax)
	{
		return (value - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
	}
}
