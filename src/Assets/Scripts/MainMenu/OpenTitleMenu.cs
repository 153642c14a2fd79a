using UnityEngine;

/// <summary>
/// Used to open menu room from title room
/// </summary>
public class OpenTitleMenu : MonoBehaviour
{
	/// <summary>
	/// Collider to "hide camera"
	/// </summary>
	public Collider col;

	private bool isActive;

	/// <summary>
	/// Game menu
	/// </summary>
	public GameObject menu;

	private void OnEnable()
	{
		// Subscribed on enable and removed on disable, so the handler is never registered twice.
		Controll.onTappedCollider += Controll_onTappedCollider;
	}

	private void Controll_onTappedCollider(Collider collider, bool tapStart)
	{
		// Only the start of a tap on this object's collider arms the flag.
		if (tapStart && !isActive && collider == col)
		{
			isActive = true;
		}
	}

	private void OnDisable()
	{
		Controll.onTappedCollider -= Controll_onTappedCollider;
	}

	private void Update()
	{
		if (Input.GetMouseButton(0) && isActive)
		{
			menu.SetActive(true);
		}

		// The flag lasts at most one Update. The menu opens only if the mouse button is still held
		// at that point.
		isActive = false;
	}
}
