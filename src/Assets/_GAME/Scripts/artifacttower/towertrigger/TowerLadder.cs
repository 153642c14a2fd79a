/*
 * Lets the player lower a ladder by tapping its collider. A tap start on the collider arms it, and
 * a mouse release without moving past the threshold of 15 moves the ladder down, shows the text
 * and disables the collider. After 1.5 seconds it raises the camera limit, activates the next
 * ladder unless isLast is set, and marks itself old, so a later enable only shows the text.
 */
using System.Collections;
using UnityEngine;

public class TowerLadder : MonoBehaviour
{
	public Ladder ladder;

	public VerticalSwipeCam vCam;

	/// <summary>
	/// Shared by all ladders: true from a successful tap until that ladder's 1.5 second wait ends.
	/// </summary>
	public static bool LadderMoving;

	[Space(10f)]
	public TowerText text;

	public GameObject nextLadder;

	[Space(10f)]
	public float curMaxCam;

	public float maxCam;

	[Space(10f)]
	public bool isLast;

	private bool isOld;

	private bool isActive;

	private Vector3 mouseDownPosition;

	private Collider col;

	private void OnEnable()
	{
		if (!isOld)
		{
			// Before its first use, this ladder caps the camera at curMaxCam.
			vCam.max = curMaxCam;
		}
		if (isOld)
		{
			text.Show();
		}
		Controll.onTappedCollider += Controll_onTappedCollider;
		col = GetComponent<Collider>();
	}

	private void Controll_onTappedCollider(Collider collider, bool tapStart)
	{
		if (tapStart && !isActive && collider == col)
		{
			isActive = true;
			mouseDownPosition = Input.mousePosition;
		}
	}

	private void OnDisable()
	{
		Controll.onTappedCollider -= Controll_onTappedCollider;
	}

	private void Update()
	{
		if (Input.GetMouseButtonUp(0) && isActive)
		{
			if (!Controll.FingerMoved(mouseDownPosition, 15f))
			{
				LadderMoving = true;
				ladder.MoveDown();
				text.Show();
				StartCoroutine(Wait());
				col.enabled = false;
			}
			isActive = false;
		}
	}

	private IEnumerator Wait()
	{
		yield return new WaitForSeconds(1.5f);
		if (!isOld)
		{
			vCam.max = maxCam;
		}
		if (!isLast)
		{
			nextLadder.SetActive(true);
		}
		LadderMoving = false;
		isOld = true;
	}

	private void DestroyScriptInstance()
	{
		Object.Destroy(this);
	}
}
