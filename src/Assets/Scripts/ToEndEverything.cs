/*
 * Tappable label that ends the tower section. A tap starting on this collider, reported through
 * Controll.onTappedCollider, that is released without pointer movement calls toW.DestroyExtends,
 * plays the zoom sound, activates end and deactivates tower. The subscription lasts from OnEnable
 * to OnDisable, and hovering switches between the two font sizes.
 */
using SceneLoader.From;
using UnityEngine;

public class ToEndEverything : MonoBehaviour
{
	public GameObject tower;
	public GameObject end;

	[Space(10)]
	public GameObject colObj;

	public TMPro.TextMeshPro m_Text;

	[Space(10)]
	public float fontSizeEnter;

	public float fontSizeExit;

	public Collider col;

	[Space(10)]
	public TowerTest toW;

	private bool isActive;

	private Vector3 mouseDownPosition;

	private void OnEnable()
	{
		m_Text = colObj.GetComponent<TMPro.TextMeshPro>();
		m_Text.fontSize = fontSizeExit;

		col = GetComponent<Collider>();
		Controll.onTappedCollider += Controll_onTappedCollider;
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
			if (!Controll.FingerMoved (mouseDownPosition))
			{
				toW.DestroyExtends();
				Singleton<AudioManager>.Instance.TriggerEvent("world_zoom_movement", gameObject);
				end.SetActive(true);
				tower.SetActive(false);
			}
			// Reset on every release, so a drag cancels and a fresh tap on the collider is needed.
			isActive = false;
		}
	}

	private void OnMouseOver()
	{
		m_Text.fontSize = fontSizeEnter;
	}

	private void OnMouseExit()
	{
		m_Text.fontSize = fontSizeExit;
	}
}
