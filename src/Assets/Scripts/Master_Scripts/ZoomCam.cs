/*
 * Moves the camera between per-room poses in coroutines. Zooming in goes to the room's entry in
 * zooms, and zooming out always returns to zooms[0]. Zooming is a static flag that is set for the
 * length of a move. The zoomedIn field lets a newer move in the opposite direction end an older
 * one.
 */
using UnityEngine;
using System.Collections;

public class ZoomCam : MonoBehaviour
{
	public float speed;
	public RoomZoom[] zooms;
	private bool zoomedIn;
	public static bool Zooming;

	[System.Serializable]
	public class RoomZoom
	{
		public Room.Name room;
		public Vector3 camPos;
		public Vector3 camEuler;
	}

	public enum ZoomType
	{
		ToHouse,
		Smooth
	}

	private RoomZoom GetZoom(Room.Name room)
	{
		for (int i = 0; i < zooms.Length; i++)
		{
			if (zooms[i].room == room)
			{
				return zooms[i];
			}
		}
		// A room that is not listed falls back to the first entry, the same pose used when zooming
		// out.
		return zooms[0];
	}

	public void CamZoom(Room.Name name)
	{
		// The ticket booth uses the symmetric SmoothStep ease, and every other room uses the
		// ToHouse ease.
		Zoom(name, true, name == Room.Name._01_TicketBooth ? ZoomType.Smooth : ZoomType.ToHouse);
	}

	public void Zoom(Room.Name room, bool zoomIn, ZoomType zoomType = ZoomType.ToHouse)
	{
		AudioManager.Instance.TriggerEvent("world_zoom_movement", gameObject);
		StartCoroutine(ZoomIt(GetZoom(room), zoomIn, zoomType));
	}

	private IEnumerator ZoomIt(RoomZoom zoom, bool zoomIn, ZoomType zoomType)
	{
		Zooming = true;
		bool zoomedInNow = zoomedIn = zoomIn;
		float lerp = 0f;
		Vector3 posA = transform.localPosition;
		Vector3 posB = zoomedInNow ? zoom.camPos : zooms[0].camPos;
		Quaternion rotA = transform.localRotation;
		Quaternion rotB = zoomedInNow ? Quaternion.Euler(zoom.camEuler) : Quaternion.Euler(zooms[0].camEuler);
		// Ends early when a later call has changed zoomedIn, leaving the camera to that call.
		while (lerp < 1f && zoomedInNow == zoomedIn)
		{
			lerp += Time.deltaTime * speed;
			var l = lerp;
			switch (zoomType)
			{
				case ZoomType.ToHouse:
					// Zooming in speeds up toward the room, so 0.5 gives 0.25. Zooming out slows
					// down as it arrives, so 0.5 gives 0.75.
					l = zoomedIn ? SineIn(lerp) : SineOut(lerp);

					break;
				case ZoomType.Smooth:
					l = Mathf.SmoothStep(0, 1, lerp);

					break;
			}

			transform.localPosition = Vector3.Lerp(posA, posB, l);
			transform.localRotation = Quaternion.Slerp(rotA, rotB, l);
			yield return null;
		}
		// Only the move that is still in charge clears Zooming.
		if (zoomedInNow == zoomedIn)
		{
			Zooming = false;
		}
	}

	private static float SineIn(float lerp)
	{
		return Mathf.Pow(lerp, 2);
	}

	private static float SineOut(float lerp)
	{
		return 1 - Mathf.Pow(1 - lerp, 2);
	}

	private void OnDisable()
	{
		// Clears the flag on disable, because a coroutine that stops there never reaches its own
		// reset.
		Zooming = false;
	}
}
