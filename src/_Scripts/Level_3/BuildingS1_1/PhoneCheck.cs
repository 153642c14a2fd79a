/*
 * Cup tap target: a press plays a sound, and a release asks the Phone to check the entry. When
 * already solved, OnEnabled turns the component off.
 */
using DG.Tweening;
using UnityEngine;

public class PhoneCheck : TapCollider
{
	public Phone manager;
	public string eventPress;
	private bool isActive;

	protected override void OnEnabled()
	{
		if (Phone.IsSolved)
			enabled = false;
	}

	protected override void TapReaction(bool up)
	{
		if (!up)
			AudioManager.Instance.TriggerEvent(eventPress, gameObject);
		else
			manager.CupTouched();
	}
}
