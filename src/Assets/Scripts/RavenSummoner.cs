/*
 * Runs a one-off cutscene of a raven flying in, picking up a lizard and leaving. OnEnable spawns
 * and configures the raven once and freezes the Animator. ComeInRavenCome places the raven and
 * starts a coroutine that drives the Animator, the raven's blend values, timed sounds and the
 * pick-up from one normalised time. At the end it sets ravenIsGone, which OnEnable reads to
 * restore the final pose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RavenSummoner : MonoBehaviour {
	public GameObject ravenPrefab;
	GameObject raven;
	RavenAnim anim;
	Raven_Beak beak;

	[Serializable]
	public class SoundAndTime {
		public string soundName;
		public float time;
		public bool played;

		/// <summary>
		/// Fires the named audio event on the raven once the cutscene time reaches this entry's
		/// time, and the played flag limits it to a single trigger.
		/// </summary>
		public void PlayIfNotPlayed(float time, GameObject raven) {
			if (played || this.time > time) return;
			played = true;
			Singleton<AudioManager>.Instance.TriggerEvent(soundName, raven);
		}
	}

	[Space (10)]
	public Transform anchorSphere;

	public Animator animator;

	[Space (10)]
	public bool isInTheRoom;
	public bool ravenIsGone;

	[Space (10)]
	public AnimationCurve flightCurve;
	public AnimationCurve landCurve;
	public AnimationCurve pickCurve;
	public AnimationCurve beakCurve;

	[Space (10)]
    public SoundAndTime[] sounds;

	[Space (10)]
	public Transform pickPoint;
	public FlatTreasure treasure;

	[Space (10)]
	public LizardAnimFall fallAnim;

	/// <summary>
	/// Cutscene length in seconds, about 4.67.
	/// </summary>
	const float animLength = 14f / 3f;

    void OnEnable() {
		if (raven == null) {
			raven = Instantiate(ravenPrefab, transform.position, Quaternion.identity);
			raven.transform.localScale = Vector3.one * 0.8f;
			raven.GetComponent<Collider>().enabled = false;
			raven.GetComponent<FaceCenter>().enabled = false;
			raven.transform.localEulerAngles = Vector3.zero;
			raven.transform.SetParent(anchorSphere);

			var child = raven.transform.GetChild(0);
			child.GetComponent<Puppet2D_GlobalControl>().flip = true;

			anim = child.GetComponent<RavenAnim>();
			beak = child.GetComponent<Raven>().beak;

			Raven_Beak.canCraw = false;

			anchorSphere.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
		}

		raven.SetActive(isInTheRoom);

		// Speed 0 freezes the Animator so the coroutine can set its frame with Play. If the raven
		// already left while in the room, it jumps to the last frame.
		animator.Play(0, 0, isInTheRoom && ravenIsGone ? 1 : 0);
		animator.speed = 0;
	}

	public void ComeInRavenCome(Transform lizard) {
		Debug.Log("Come in little Raven come!".B_Pink());
		
		// Offsets the raven by the vector from pickPoint to the lizard.
		raven.transform.localPosition = lizard.position - pickPoint.position;

		treasure.RemoveLizard();

		isInTheRoom = true;
		raven.SetActive (true);
		StartCoroutine(RavenAnim(lizard));
	}

	bool eatenLizzard;

	IEnumerator RavenAnim(Transform lizard) {
		var spriteR = lizard != null ? lizard.GetComponent<SpriteRenderer>() : null;

		float time = 0;
		while(time < animLength) {
			time += Time.deltaTime;
			float lerp = Mathf.Clamp01(time / animLength);

			anim.flying = flightCurve.Evaluate(lerp);
			anim.landing = landCurve.Evaluate(lerp);
			anim.picking = pickCurve.Evaluate(lerp);
			beak.lerp = beakCurve.Evaluate(lerp);

			animator.Play(0, 0, lerp);

			foreach (var sat in sounds)
				sat.PlayIfNotPlayed(time, raven);

			// At 2.6 s, about 56% of the way through, the lizard is reparented to the beak.
			// eatenLizzard is never cleared here, so this runs at most once per instance.
			if(!eatenLizzard && time >= 2.6f && lizard != null) {
				eatenLizzard = true;
				lizard.SetParent(beak.transform);
				fallAnim.RavenPick();
			}

			// Each frame keeps the lizard drawn one sorting layer above the beak.
			if (lizard != null) {
				spriteR.sortingOrder = beak.SortOrder + 1;
			}

			yield return null;
		}

		ravenIsGone = true;
		CutScene.IsPlaying = false;
	}
}
