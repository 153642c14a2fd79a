using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Class for handling all the animations from the title-text camera
/// </summary>
public class ExperienceAnim : QuameVioSingleton<ExperienceAnim>
{
	/// <summary>
	/// The experience image
	/// </summary>
	public GameObject image;

	/// <summary>
	/// Special text related to the image
	/// </summary>
	public GameObject text;

	/// <summary>
	/// How much to move image sideway when the settings are open
	/// </summary>
	[Space(10)]
	public float sideMove;

	/// <summary>
	/// How much to move image down when the game starts
	/// </summary>
	[Space(10)]
	public float downMove;

	/// <summary>
	/// How much to move text and special text
	/// </summary>
	[Space(10)]
	public float textMove;

	/// <summary>
	/// The main game menu attached to the image
	/// </summary>
	[Space(10)]
	public MainMenu menu;

	/// <summary>
	/// For toggling the black overlay
	/// </summary>
	[Space(10)]
	public SpriteRenderer overlay;

	/// <summary>
	/// If the image has been animated out
	/// </summary>
	public static bool AnimatedOut;

	private void OnEnable()
	{
		// Reset on every enable so the static flag does not carry over from an earlier run of the
		// title screen.
		AnimatedOut = false;
	}

	/// <summary>
	/// Called by the OptionsButton to move image in or out
	/// </summary>
	/// <param name="showSettings">If show or hide</param>
	/// <param name="callback">Callback</param>
	/// <returns></returns>
	public static IEnumerator SettingsAnim(bool showSettings, Action callback)
	{
		CutScene.IsPlaying = true;

		// When hiding settings, the callback runs before the slide. When showing, the menu buttons
		// are hidden first and the callback runs only after the slide ends.
		if (!showSettings)
		{
			callback();
		}
		else
		{
			Inst.menu.SetActive(false);
		}

		var t = 0f;

		var transA = Inst.image.transform;
		var transB = Inst.text.transform;

		var startPos = Inst.image.transform.localPosition;
		var endPos = new Vector3(showSettings ? Inst.sideMove / Controll.AspectXAdjust : 0, 0, 0);

		while (t < 1)
		{
			// A rate of 2 gives a slide of about half a second. If t overshoots 1 on the last
			// frame, SmoothStep clamps it.
			t += Time.deltaTime * 2.0f;
			transA.localPosition = Vector3.Lerp(startPos, endPos, Mathf.SmoothStep(0, 1, t));
			transB.localPosition = Vector3.Lerp(startPos, endPos, Mathf.SmoothStep(0, 1, t));
			yield return null;
		}

		CutScene.IsPlaying = false;

		if (showSettings)
		{
			callback();
		}
		else
		{
			Inst.menu.SetActive(true);
		}
	}

	/// <summary>
	/// Called by the TouchHideImage to animate off image and text
	/// </summary>
	/// <param name="callback">Callback</param>
	public static void HideImage(Action callback)
	{
		Inst.StartCoroutine(HideImageAnim(callback));
	}

	private static IEnumerator HideImageAnim(Action callback)
	{
		// Set at the start of the slide, not the end, so Settings stops treating the image as
		// shown as soon as it begins moving.
		AnimatedOut = true;

		var t = 0f;

		var transA = Inst.image.transform;
		var transB = Inst.text.transform;

		var startPos = Inst.image.transform.localPosition;
		var endPos = new Vector3(0, Inst.downMove, 0);
		var textPos = new Vector3(0, Inst.textMove, 0);

		while (t < 1)
		{
			// A rate of 0.65 gives a slide of about 1.5 seconds.
			t += Time.deltaTime * 0.65f;
			transA.localPosition = Vector3.Lerp(startPos, endPos, Mathf.SmoothStep(0, 1, t));
			transB.localPosition = Vector3.Lerp(startPos, textPos, Mathf.SmoothStep(0, 1, t));
			yield return null;
		}

		callback();
	}

	/// <summary>
	/// Called to show the title text and image
	/// </summary>
	/// <param name="callback">Callback</param>
	public static void ShowImage(Action callback)
	{
		Inst.StartCoroutine(ShowImageAnim(callback));
	}

	private static IEnumerator ShowImageAnim(Action callback)
	{
		var t = 0f;

		var transA = Inst.image.transform;
		var transB = Inst.text.transform;

		var endPos = new Vector3(0, Inst.downMove, 0);
		var textPos = new Vector3(0, Inst.textMove, 0);

		while (t < 1)
		{
			t += Time.deltaTime * 0.65f;
			// This always starts from the fixed hidden positions, not the current ones, so calling
			// it mid-hide makes the image jump.
			transA.localPosition = Vector3.Lerp(endPos, Vector3.zero, Mathf.SmoothStep(0, 1, t));
			transB.localPosition = Vector3.Lerp(textPos, Vector3.zero, Mathf.SmoothStep(0, 1, t));
			yield return null;
		}

		callback();

		// Cleared only after the callback has run.
		AnimatedOut = false;
	}

	/// <summary>
	/// Called to show the black overlay
	/// </summary>
	/// <param name="show">If show or hide</param>
	/// <param name="callback">Callback</param>
	public static void SetOverlayActive(bool show, Action callback)
	{
		Inst.StartCoroutine(OverlayAnim(show, callback));
	}

	private static IEnumerator OverlayAnim(bool show, Action callback)
	{
		// Activated for both directions so a fade-out stays visible. It is deactivated only after
		// a fade-out has finished.
		Inst.overlay.gameObject.SetActive(true);

		//Setting fade values.
		float start = show ? 0 : 1;
		float end = show ? 1 : 0;

		//Getting current color.
		var color = Inst.overlay.color;

		var t = 0f;

		while (t < 1)
		{
			// A rate of 1.65 gives a fade of about 0.6 seconds.
			t += Time.deltaTime * 1.65f;
			Inst.overlay.color = color.A(Mathf.SmoothStep(start, end, t));
			yield return null;
		}

		if (!show)
		{
			Inst.overlay.gameObject.SetActive(false);
		}

		callback();
	}
}
