/*
 * Lowers a ladder from its Awake position to a target along an AnimationCurve and plays a second
 * sound once partway. The static MovingDown is set while this runs, and AlreadySolved places the
 * ladder at the target without animating.
 */
using UnityEngine;

public class Ladder : MonoBehaviour
{
	public Transform ladder;
	public Transform target;

	[Space(10)]

	public AnimationCurve curve;
	public float soundTime;
	public float speed;

	private Vector3 startPos;

	public static bool MovingDown;
	
	private void Awake()
	{
		startPos = ladder.position;
	}

	public void MoveDown()
	{
        Singleton<AudioManager>.Instance.TriggerEvent("ladder_down", gameObject);
		StartCoroutine(ComeDownAnim());
	}

	private System.Collections.IEnumerator ComeDownAnim()
	{
		MovingDown = true;
		
		// speed acts as a duration: with speed 2, t rises by deltaTime/2 and reaches 1 after 2
		// seconds.
		float multi = 1f/speed;
		
		float t = 0f;
		bool playedSound = false;

		while (t < 1)
		{
			t += Time.deltaTime * multi;

			ladder.position = Vector3.Lerp(startPos, target.position, curve.Evaluate(t));

			// soundTime uses the same 0 to 1 scale as t.
			if (t >= soundTime && playedSound == false)
			{
				playedSound = true;
                Singleton<AudioManager>.Instance.TriggerEvent("_01basement_barrel_full", gameObject);
			}

			yield return null;
		}

		MovingDown = false;
	}

	public void AlreadySolved()
	{
		ladder.position = target.position;
	}
}
