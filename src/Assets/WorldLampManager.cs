/*
 * A lamp puzzle whose state lives in the static WorldLamps fields, reached by name through
 * reflection. Awake shows the stored states. A tap event with tapStart false on a lamp flips that
 * lamp's field, switches the lamp and checks every lamp against solution, and the result is saved.
 * The gate opens once, after the puzzle is solved and while the camera looks at the tower,
 * whichever of the two comes last.
 */
using System;
using System.Reflection;
using UnityEngine;

public class WorldLampManager : MonoBehaviour
{
	// lamp i is WorldLamps.On01 + i
	public GateLights[] lamps;
	public bool[] solution;

	[Space(10)]
	public OpenTowerGate gate;

	public static bool GateOpened;

	bool camLooksAtTower;
	bool gateIsOpen;

	void Awake()
	{
		gateIsOpen = GateOpened;
		for (int i = 0; i < lamps.Length; i++)
		{
			lamps[i].SwitchIt((bool)Lamp(i).GetValue(null));
		}
	}

	void OnEnable()
	{
		Controll.onTappedCollider += Controll_onTappedCollider;
	}

	void OnDisable()
	{
		Controll.onTappedCollider -= Controll_onTappedCollider;
	}

	void Controll_onTappedCollider(Collider collider, bool tapStart)
	{
		int i = Array.IndexOf(lamps, collider.GetComponent<GateLights>());
		if (tapStart || GateOpened || i < 0)
			return;

		bool on = !(bool)Lamp(i).GetValue(null);
		Lamp(i).SetValue(null, on);
		lamps[i].SwitchIt(on);
		Singleton<AudioManager>.Instance.TriggerEvent(on ? "lightbulb_on" : "lightbulb_off", lamps[i].gameObject);

		bool solved = true;
		for (int l = 0; l < lamps.Length; l++)
		{
			solved &= (bool)Lamp(l).GetValue(null) == solution[l];
		}
		GateOpened = solved;
		SaveSystem.Save();
		OpenGate();
	}

	static FieldInfo Lamp(int i)
	{
		// i = 0 gives field On01 and i = 9 gives On10; i of 24 or more finds no field and gives
		// null.
		return typeof(WorldLamps).GetField("On" + (i + 1).ToString("00"));
	}

	public void CamLooksAtTower()
	{
		camLooksAtTower = true;
		OpenGate();
	}

	public void CamNotLooksAtTower()
	{
		camLooksAtTower = false;
	}

	void OpenGate()
	{
		if (GateOpened && camLooksAtTower && !gateIsOpen)
		{
			gateIsOpen = true;
			StartCoroutine(gate.OpenSesame());
		}
	}
}
