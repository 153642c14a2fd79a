/*
 * A tappable keypad key. Setup stores its symbol and owning Phone, writes the symbol on its up and
 * down visuals, and lowers the '#' and '*' labels. Releasing the key shows the pressed visual,
 * disables its collider so it cannot fire again, and reports the symbol. Phone.Reset restores it.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;

public class PhoneButton : TapCollider
{
	public GameObject upButton, downButton;
	public TextMeshPro upText, downText;

	private char mySymbol;
	private Phone manager;
	public string eventPress;
	public string eventRelease;

	public void Setup(char symbol, Phone manager)
	{
		mySymbol = symbol;

		upText.text = symbol.ToString();
		downText.text = symbol.ToString();

		this.manager = manager;

		Vector3 pos = Vector3.zero;
		switch (symbol)
		{
			case '#':
				pos = Vector3.down * 0.08f; break;
			case '*':
				pos = Vector3.down * 0.43f; break;
		}
		upText.transform.localPosition += pos;
		downText.transform.localPosition += pos;

		// Once solved, the keys are hidden entirely.
		if (Phone.IsSolved)
			gameObject.SetActive(false);
	}

	public void Reset()
	{
		upButton.SetActive(true);
		downButton.SetActive(false);
		myCollider.enabled = true;
	}

	protected override void TapReaction(bool up)
	{
		// After a full entry, taps give no sound and no input.
		if (manager.PressedEnoughButtons)
			return;
		AudioManager.Instance.TriggerEvent(up ? eventRelease : eventPress, gameObject);
		// A press only plays eventPress. The release commits the symbol.
		if (!up)
			return;
		myCollider.enabled = false;
		upButton.SetActive(false);
		downButton.SetActive(true);
		AudioManager.Instance.TriggerEvent("press_phone", gameObject);
		manager.ButtonPressed(mySymbol);
	}
}
