/*
 * Drives a moth through a small state machine. After ComeIn the moth flies along a spline to a
 * random point on the bulb and strikes it, then keeps hopping between random landing points on the
 * bulb. Wing flapping is scaled by flight and sped up by an excitement value that decays after
 * each hop. Every landing pushes the bulb through BulbCollider.MothImpact. The static
 * NoTapWhileFlying stays true from ComeIn until the first landing, and that landing, or a disable
 * mid-flight, counts once on the text manager.
 */
using UnityEngine;
using System.Collections;

public class Moth : MonoBehaviour
{
	public MothState state;

	public Transform f1;
	public Transform f2;
	public Transform b1;
	public Transform b2;

	[SpaceAttribute(10)]
	[Range(0.0f, 1.0f)]
	public float flight;
	public float flapRange;
	public float flapSpeed;
	public float flapOffset;
	float wingTime;
	/// <summary>
	/// Multiplier on flap speed; Exitement sets it to 1.3 and lets it decay back to 1.
	/// </summary>
	float exitement = 1;
	/// <summary>
	/// Call counters: each new Exitement or SetFlight run increments one, so older runs stop
	/// touching the shared value.
	/// </summary>
	int exiteCall = 0;
	int flightCall = 0;

	[SpaceAttribute(10)]
	public Transform bulb;
	public BulbCollider bulbCollider;
	public float bulbRadius;
	/// <summary>
	/// Landing offset in the bulb's local space, inside bulbRadius.
	/// </summary>
	Vector3 bulbPoint;
	bool chill;
	float chillTime;

	Quaternion bulbAngle = Quaternion.identity;

	[SpaceAttribute(10)]
	public Spline mothPath;
	public float flightSpeed;
	public float flightLerp;

	public SMTextManager textMan;

	Vector3 startFlightPos;
	Quaternion startFlightRot;

	Vector3 flightPos;
	Quaternion flightRot;

	const float counterMulti = 1;

	public static bool NoTapWhileFlying = false;

	void Awake()
	{
		if (LightBulbSwitch.SwitchedOn)
		{
			state = MothState.OnBulb;
			flightLerp = 1;
		}
	}

	void OnEnable()
	{
		// A new landing point is picked every time the moth is enabled.
		bulbPoint = Random.insideUnitCircle * bulbRadius;
		CalcuateBulbAngle();

		switch (state)
		{
			case MothState.Flight:
				flight = 1;
				break;

			case MothState.OnBulb:
			case MothState.Crazy:
				// A hop cut short by disabling leaves the state at Crazy, so it is reset to OnBulb
				// and LateUpdate can start a new hop.
				state = MothState.OnBulb;
				flight = 0;
				break;
		}
	}

	void OnDisable()
	{
		// Disabling mid-flight snaps the moth onto the bulb and runs the landing bookkeeping, so
		// the tap lock and the text count are not left pending.
		if (state == MothState.Flight)
		{
			state = MothState.OnBulb;
			flightLerp = 1;
			transform.position = bulb.position + bulb.rotation * bulbPoint;
			transform.rotation = bulb.rotation * bulbAngle;
			NoTapWhileFlying = false;
			textMan.AddInt();
		}
	}

	void Start()
	{
		Placement start = mothPath.GetPlacement(0);
		startFlightPos = start.pos;
		startFlightRot = start.rot;

		if (state == MothState.Flight || state == MothState.OnTap)
		{
			transform.position = flightPos = startFlightPos;
			transform.rotation = flightRot = startFlightRot;
		}
	}

	void Update()
	{
		wingTime += (Time.deltaTime * flapSpeed) * exitement * counterMulti;

		// The sine is mapped to 0..1 and scaled by flapRange and flight, so flight 0 folds the
		// wings; flapOffset sets the phase of the back pair.
		float angle1 = (Mathf.Sin(wingTime) * 0.5f + 0.5f) * flapRange * flight;
		float angle2 = (Mathf.Sin(wingTime + flapOffset) * 0.5f + 0.5f) * flapRange * flight;

		f1.localEulerAngles = new Vector3(0, -angle1, 0);
		f2.localEulerAngles = new Vector3(0, angle1, 0);
		b1.localEulerAngles = new Vector3(0, -angle2, 0);
		b2.localEulerAngles = new Vector3(0, angle2, 0);
	}

	void LateUpdate()
	{
		if (state == MothState.OnTap)
		{
			return;
		}

		if (state == MothState.Flight)
		{
			// flightLerp is the spline parameter, from the path start to 1 at the bulb, where it
			// is clamped.
			flightLerp += Time.deltaTime * flightSpeed * counterMulti;

			bool impact = flightLerp >= 1;
			if (impact)
			{
				flightLerp = 1;
				bulbCollider.MothImpact(bulbPoint);
				state = MothState.OnBulb;
				NoTapWhileFlying = false;
				textMan.AddInt();
			}

			Placement p = mothPath.GetPlacement(flightLerp);
			// The pose chases the spline point with a frame-time-scaled lerp instead of snapping
			// to it.
			flightPos = Vector3.Lerp(flightPos, p.pos, Time.deltaTime * 15 * counterMulti);
			flightRot = Quaternion.Slerp(flightRot, p.rot, Time.deltaTime * 15 * counterMulti);

			// Over the last tenth of the path the moth blends onto the landing point (flightLerp
			// 0.95 gives 0.5), and its rotation blends over the last 30% (0.7 gives 0, 1 gives 1).
			float pointLerp = Mathf.Clamp01((flightLerp - 0.9f) * 10);
			float rotLerp = Mathf.SmoothStep(0, 1, Mathf.Clamp01((flightLerp - 0.7f) * 3.3333333f));
			transform.position = Vector3.Lerp(flightPos, bulb.position + bulb.rotation * bulbPoint, pointLerp);
			transform.rotation = Quaternion.Slerp(flightRot * Quaternion.AngleAxis(-90, Vector3.forward), bulb.rotation * bulbAngle, rotLerp);
		}

		if (state == MothState.OnBulb)
		{
			// A resting moth stays for at least 0.8 s and then starts a hop with a 1-in-30 chance
			// each frame; otherwise a hop starts at once. PointFlight sets the state to Crazy
			// right away, so only one hop starts.
			if ((chill && Time.realtimeSinceStartup - chillTime > 0.8f && Random.Range(0, 30) == 0) || !chill)
			{
				StartCoroutine(PointFlight());
			}
			else
			{
				transform.position = bulb.position + bulb.rotation * bulbPoint;
				transform.rotation = bulb.rotation * bulbAngle;
			}
		}
	}

	IEnumerator Exitement()
	{
		exiteCall++;
		int myCall = exiteCall;
		exitement = 1.3f;

		// Decays from 1.3 to 1 in 0.4 s, or stops early once a newer call has taken over.
		while (exitement > 1 && exiteCall == myCall)
		{
			exitement -= Time.deltaTime * 0.75f * counterMulti;
			yield return null;
		}

		if (exiteCall == myCall)
		{
			exitement = 1;
		}
	}

	/// <summary>
	/// Tilts the landing pose in proportion to the point's vertical share and its distance from the
	/// centre, and flips the sign in the second and fourth quadrants; e.g. a point at (0.6, -0.8)
	/// times bulbRadius gives -36°.
	/// </summary>
	void CalcuateBulbAngle()
	{
		float x = Vector3.Dot(bulbPoint.normalized, Vector3.right);
		float y = Vector3.Dot(bulbPoint.normalized, Vector3.up);
		bool rotInvert = (x > 0 && y < 0) || (x < 0 && y > 0);
		float angle = Mathf.Abs(y) * 45 * (rotInvert ? -1 : 1) * (bulbPoint.magnitude / bulbRadius);
		bulbAngle = Quaternion.AngleAxis(angle, Vector3.forward);
	}

	IEnumerator PointFlight()
	{
		// Crazy stops LateUpdate from starting another hop or pinning the transform while this hop
		// runs.
		state = MothState.Crazy;
		StartCoroutine(SetFlight(1));

		Vector3 startPos = transform.position;
		Quaternion startRot = transform.rotation;

		bulbPoint = Random.insideUnitCircle * bulbRadius;
		CalcuateBulbAngle();

		StartCoroutine(Exitement());

		float duration = Random.Range(0.275f, 0.475f);
		// speed normalises time, so lerp runs from 0 to 1 over the random duration.
		float speed = 1 / duration;
		float time = 0;
		float betweenAngle = Random.Range(-45, 45);
		float tiltAngle = Random.Range(-10, 10);
		float awayDist = Random.Range(1.35f, 2.15f);

		while (time < duration)
		{
			time += Time.deltaTime * counterMulti;
			float lerp = time * speed;

			// The target is recomputed each frame because the bulb may be swinging.
			Vector3 landingPos = bulb.position + bulb.rotation * bulbPoint;
			Quaternion landingRot = bulb.rotation * bulbAngle;

			// betweenLerp rises and then falls: 2·lerp² ping-pongs, peaks at lerp ≈ 0.71 and
			// returns to 0 at lerp 1, so the outward detour and extra spin are gone on landing.
			float betweenLerp = Mathf.SmoothStep(0, 1, Mathf.PingPong(Mathf.Pow(lerp, 2) * 2.0f, 1));
			Vector3 betweenPoint = Quaternion.AngleAxis(tiltAngle * lerp, Vector3.forward) * bulbPoint * awayDist * betweenLerp;

			transform.position = Vector3.Lerp(startPos, landingPos, Mathf.SmoothStep(0, 1, Mathf.Pow(lerp, 1.2f))) + betweenPoint;
			transform.rotation = Quaternion.Slerp(startRot, landingRot, Mathf.SmoothStep(0, 1, 1 - Mathf.Pow(1 - lerp, 1.5f))) * Quaternion.AngleAxis(betweenAngle * betweenLerp ,Vector3.forward);

			yield return null;
		}

		transform.position = bulb.position + bulb.rotation * bulbPoint;
		transform.rotation = bulb.rotation * bulbAngle;

		state = MothState.OnBulb;

		Singleton<AudioManager>.Instance.TriggerEvent("steam_moth_fly_stop", gameObject);
		Singleton<AudioManager>.Instance.TriggerEvent("steam_moth_fly_land", gameObject);
		bulbCollider.MothImpact(bulbPoint);

		// One landing in five starts a rest: the wings fold, and the moth stays until the chill
		// check in LateUpdate lets it go.
		if (Random.Range(0, 5) == 0)
		{
			chill = true;
			chillTime = Time.realtimeSinceStartup;
			StartCoroutine(SetFlight(0));
		}
		else
		{
			chill = false;
		}
	}

	IEnumerator SetFlight(float goal)
	{
		float start = flight;

		flightCall++;
		int myCall = flightCall;

		float time = 0;
		// The blend lasts 1/50 s (lerp = time × 50), and a newer SetFlight call ends it early.
		while (time < 1 / 50.0f && myCall == flightCall)
		{
			time += Time.deltaTime * counterMulti;
			float lerp = time * 50;
			flight = Mathf.Lerp(start, goal, lerp);

			yield return null;
		}

		if (myCall == flightCall)
		{
			flight = goal;
		}
	}

	/// <summary>
	/// Starts the spline approach, which LateUpdate then advances, and locks taps until the moth
	/// lands.
	/// </summary>
	public void ComeIn()
	{
		Singleton<AudioManager>.Instance.TriggerEvent("steam_moth_fly_start", gameObject);
		state = MothState.Flight;
		flight = 1;
		NoTapWhileFlying = true;
	}
}
