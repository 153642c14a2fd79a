/*
 * Drives the Clock on this object from the game's minute counter each frame. In LateUpdate it then
 * passes the resulting hand rotations to an optional shadow material, in radians.
 */
using UnityEngine;

public class TowerClock : MonoBehaviour
{
	private Clock clock;

	private ClockHandles handles;

	public MeshRenderer shadow;

	private void Start()
	{
		clock = GetComponent<Clock>();
		handles = GetComponent<ClockHandles>();
	}

	private void Update()
	{
		int totalMinutes = TimeCounter.Minutes;
		if (totalMinutes == 0)
		{
			// While the counter reads zero, whole real-time seconds are used as the minute count,
			// so the hands still move.
			totalMinutes = Mathf.FloorToInt(Time.realtimeSinceStartup);
		}
		// Example: 135 minutes gives hours 2 and minutes 15.
		float hours = Mathf.Floor(totalMinutes / 60f);
		float minutes = totalMinutes % 60;
		clock.SetTime(new Clock.Time(hours, minutes));
	}

	private void LateUpdate()
	{
		if (!(shadow == null))
		{
			shadow.material.SetFloat("_MinuteAngle", handles.minuteHandle.transform.localEulerAngles.z * Mathf.Deg2Rad);
			shadow.material.SetFloat("_HourAngle", handles.hourHandle.transform.localEulerAngles.z * Mathf.Deg2Rad);
		}
	}
}
