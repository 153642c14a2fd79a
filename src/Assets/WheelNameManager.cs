/*
 * Counts letters in place through AddInt and RemoveInt. When the count is exactly 3 and the static
 * IsSolved is false, Update plays sounds, sets and saves IsSolved, wakes mechRaven and moves the
 * camera. The static flag keeps this from running again, even if the count leaves 3 and returns.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class WheelNameManager : MonoBehaviour
{
	public MechAnimEnable mechRaven;

	[Space(10)]
	public VerticalSwipeCam cam;

	int nameNo;
	public static bool IsSolved;
	
	void OnEnable()
	{
		nameNo = 0;
	}

	public void AddInt()
	{
		nameNo++;
	}

	public void RemoveInt()
	{
		nameNo--;
	}

	void Update()
	{
		if (nameNo == 3 && !IsSolved)
		{
			Singleton<AudioManager>.Instance.TriggerEvent("event_chimes", gameObject);
			Singleton<AudioManager>.Instance.TriggerEvent("_01clockshop_calendar_wheel_half", gameObject);
			IsSolved = true;
			SaveSystem.Save();

			Singleton<AudioManager>.Instance.TriggerEvent("bird_assemble", gameObject);
			mechRaven.WakeUp();
			cam.AnimateToHeight(1);
		}
	}
}
