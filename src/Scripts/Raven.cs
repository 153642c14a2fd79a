/*
 * Top-level raven switches, which also run in edit mode. In debug mode every child SpriteRenderer,
 * active or not, is drawn at half alpha. On enable the optional swap material and the alpha are
 * applied. Editing showWings in the inspector turns the wings object on or off.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Raven : MonoBehaviour
{
	public bool debug;

	public bool showWings = true;
	/// <summary>
	/// Last applied wing state; the wings object is toggled only when showWings differs from it,
	/// and it starts false.
	/// </summary>
	bool sWings;

	[Space(10)]
	public GameObject wings;

	[Space(10)]
	public Puppet2D_GlobalControl puppetControll;

	public Raven_Beak beak;

	public Material swapMaterial;

	public void ToggleDebug()
	{
		debug = !debug;

		UpdateSpriteAlpha();
	}

	private void UpdateSpriteAlpha()
	{
		SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			// SetA is assumed to return the color with its alpha replaced: 0.5 in debug and 1
			// otherwise.
			renderers[i].color = renderers[i].color.SetA(debug ? 0.5f : 1f);
		}
	}

	private void SwapMaterial()
	{
		if (swapMaterial == null) return;
		SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].material = swapMaterial;
		}
	}

	private void OnEnable()
	{
		SwapMaterial();
		UpdateSpriteAlpha();
	}

	private void OnValidate()
	{
		if (sWings != showWings)
			WingVisibility();
	}

	private void WingVisibility()
	{
		sWings = showWings;
		wings.SetActive(showWings);
	}
}
