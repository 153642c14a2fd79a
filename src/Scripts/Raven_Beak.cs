/*
 * Animates the beak opening and random crowing, and publishes a head and neck pose for Raven_Head.
 * The field lerp, from 0 (closed) to 1 (open), is eased with SmoothStep into the beak rotation and
 * into the static readPose angles. A crow comes due at a random real time 9 to 24 seconds ahead
 * and is gated by the shared static canCraw. Each crow is one to three calls, each made of a sound
 * event, a BeakAnim that opens the beak and a BeakAnim that closes it.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class HeadNeckPose
{
	public float headAngle;
	public float neckAngle;

	public Quaternion HeadRot => Quaternion.Euler(0f, 0f, headAngle);
	public Quaternion NeckRot => Quaternion.Euler(0f, 0f, neckAngle);
}

public class Raven_Beak : MonoBehaviour
{
	/// <summary>
	/// Static, so Raven_Head can read it without a reference; every instance writes the same
	/// object.
	/// </summary>
	public static HeadNeckPose readPose = new HeadNeckPose();

	public int SortOrder => beakSprite.sortingOrder;

	[Space(10)]
	public HeadNeckPose animPose;

	public float maxBeakRot;
	public float lerp;
	bool beakOpen;

	public Transform beakControll;

	public AnimationCurve crawAnim;
	/// <summary>
	/// Minimum and maximum seconds, in real time, between crows.
	/// </summary>
	private static readonly Vector2 crawRange = new Vector2(9, 24);
	public static bool canCraw = true;

	public bool crawing;
	float crawTime;

	public SpriteRenderer beakSprite;

	private void OnEnable()
	{
		crawTime = Time.realtimeSinceStartup + Random.Range(crawRange.x, crawRange.y);
	}

	private void OnDisable()
	{
		crawing = false;
	}

	void Update()
	{
		beakControll.localRotation = Quaternion.AngleAxis(Mathf.SmoothStep(0f, maxBeakRot, lerp), Vector3.forward);
		readPose.headAngle = Mathf.SmoothStep(0f, animPose.headAngle, lerp);
		readPose.neckAngle = Mathf.SmoothStep(0f, animPose.neckAngle, lerp);

		if (crawTime < Time.realtimeSinceStartup && canCraw)
			Craw();
	}

	/// <summary>
	/// Generation counter: each BeakAnim takes a new value, and any older BeakAnim stops on its
	/// next step.
	/// </summary>
	int call = 0;

	IEnumerator BeakAnim(float goal)
	{
		call++;
		int thisCall = call;

		float start = lerp;
		// Opening advances time by 5 x deltaTime and finishes in about 0.2 s; closing advances by
		// 1 x deltaTime and takes about 1 s.
		float speed = goal > start ? 10 : 2;
		float time = 0f;

		while (time < 1f && thisCall == call)
		{
			time += Time.deltaTime * speed * 0.5f;

			lerp = Mathf.SmoothStep(start, goal, crawAnim.Evaluate(time));

			yield return null;
		}
	}

	public void OpenYourBeak()
	{
		if (gameObject.activeInHierarchy)
			StartCoroutine(BeakAnim(1f));
	}

	public void Craw()
	{
		if (crawing)
			return;

		crawTime = Time.realtimeSinceStartup + Random.Range(crawRange.x, crawRange.y);

		StartCoroutine(CrawAnim());
	}

	private IEnumerator CrawAnim()
	{
		crawing = true;

		// The integer overload excludes its upper bound, so a crow is one to three calls.
		int times = Random.Range(1, 4);
		int count = 0;
		while (count < times)
		{
			Singleton<AudioManager>.Instance.TriggerEvent("raven_crowing", gameObject);

			float open = Random.Range(0.8f, 1f);

			// Runs the opening as a nested coroutine and waits for it to finish.
			yield return BeakAnim(open);

			// Closing is started without waiting, so it runs during the 0.65 s pause and is cut
			// off if the next call opens the beak first.
			StartCoroutine(BeakAnim(0f));

			yield return new WaitForSeconds(0.65f);

			count++;
		}

		crawing = false;
	}
}
