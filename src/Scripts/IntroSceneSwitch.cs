/*
 * Exits the intro to the first hub once the clock shows triggertime and the button is up. The
 * triggered flag makes this happen only once.
 */
using UnityEngine;

public class IntroSceneSwitch : MonoBehaviour
{

	public Clock clock;

	// Trigger 
	public Clock.Time triggertime;
	private bool triggered = false;
    private bool windy = false;

	[Space(10)]
	public Room room;

	public bool ItsTheRightTime
	{
		get
		{
			return clock.GetTime().SameAs(triggertime);
		}
	}

	private void Update()
	{
		// Waiting for release keeps the exit from firing mid-drag.
		if (!Input.GetMouseButton(0) && ItsTheRightTime)
			ClockIsSolved();
	}

	public void ClockIsSolved()
	{
		if (triggered)
			return;
		triggered = true;
		TriggerResponse();
	}

    private void TriggerResponse()
	{
		room.Exit(Room.Name._01_Hub);
	}
}
