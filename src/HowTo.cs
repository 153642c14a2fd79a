/*
 * Plays a four-panel how-to-play sequence as one coroutine on the singleton instance. Each panel
 * fades in with its text and sprites, waits for a click, then fades out. Update only latches
 * clicks into a flag that the coroutine polls and clears, so input and sequencing share the
 * canClick and click fields. Show stores a static callback and starts the coroutine, and the
 * callback runs once the last panel is gone. OnEnable picks platform-specific sprites and text IDs
 * and hides every panel, so it has to run before Show is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HowTo : QuameVioSingleton<HowTo> {

	/// <summary>
	/// Set when a sequence starts and never cleared here, so it records that the tutorial was shown
	/// at least once.
	/// </summary>
	public static bool HasBeenSeen;
	/// <summary>
	/// True from the start of ShowHowTo until after the callback has run.
	/// </summary>
	public static bool IsActive;

	public GameObject howTo1;
	public SpriteRenderer left;
	public SpriteRenderer right;
	public SpriteRenderer plus;
	public Sprite[] sprites;
	public TextMeshPro tmp1;
	/// <summary>
	/// Index into sprites of the icon now on the right; the cycling loop advances it modulo the
	/// array length.
	/// </summary>
	int pick = 0;
	/// <summary>
	/// canClick gates Update's mouse check; click is the latched result that each waiting loop
	/// reads.
	/// </summary>
	bool canClick;
	bool click;

	[Space(20)]
	public GameObject howTo2;
    public XmlText xmlText2;
    public TextMeshPro tmp2;
	public SpriteRenderer[] fadeSprites;
	public GameObject tapGroup;
	public GameObject clickGroup;

	[Space(20)]
	public GameObject howTo3;
	public TextMeshPro tmp3;

	[Space(20)]
	public GameObject howTo4;
	public XmlText xmlText4;
	public TextMeshPro tmp4;
	public TextMeshPro link;
	BoxCollider linkCollider;

	/// <summary>
	/// Static, so a second Show replaces the callback of a sequence still running.
	/// </summary>
	static Action settingsCallback;

	void OnEnable()
	{
		//Default use PC
		if (!Application.isMobilePlatform)
		{
			left.sprite = sprites[0];
		}
		else
		{
			//Check if small dpi and use either
			float sizeInInches = Screen.height / Screen.dpi;
			float halfDpi = sizeInInches * 0.048f;

			// On a 1920-pixel-tall screen at 400 dpi, 4.8 inches gives 4.8 × 0.048 × 0.1 ≈ 0.023,
			// which is not above 14, so sprites[2] is used. If Screen.dpi is 0, the division
			// yields infinity and sprites[1] is picked. On mobile the array needs at least three
			// entries.
			left.sprite = halfDpi * 0.1f > 14 ? sprites[1] : sprites[2];
		}
		right.sprite = left.sprite;
		// Finds the index of the starting sprite so the cycling below moves on to the next one
		// rather than repeating it.
		for (int i = 0; i < sprites.Length; i++)
		{
			if (sprites[i] == right.sprite)
			{
				pick = i;
				break;
			}
		}

		xmlText2.ID = Application.isMobilePlatform ? "Settings_HowToPlay_Text_C_Mobile" : "Settings_HowToPlay_Text_C_PC";
		tapGroup.SetActive(Application.isMobilePlatform);
		clickGroup.SetActive(!Application.isMobilePlatform);

		// Drops any click latched before the panels were reset.
		click = canClick = false;

		xmlText4.ID = Application.isMobilePlatform ? "Settings_HowToPlay_Text_D_Mobile" : "Settings_HowToPlay_Text_D_PC";
		linkCollider = link.GetComponent<BoxCollider>();

        howTo1.SetActive(false);
        howTo2.SetActive(false);
        howTo3.SetActive(false);
        howTo4.SetActive(false);
    }

	public static void Show(Action callBack, bool isMain, bool center)
	{
		settingsCallback = callBack;
		// Runs on the instance because StartCoroutine is an instance method.
		Inst.StartCoroutine(Inst.ShowHowTo(isMain, center));
	}

	//Click input
	void Update()
	{
		if (canClick && Input.GetMouseButtonDown(0))
		{
			click = true;
		}
	}

	IEnumerator ShowHowTo(bool isMain, bool center)
	{
		canClick = click = false;
		// Raises the panel 0.8 units when centred, and always places it 24 units forward.
		transform.localPosition = (center ? Vector3.up*0.8f : Vector3.zero) + Vector3.forward*24;
		IsActive = true;
		HasBeenSeen = true;

		//Fade in
		if (isMain)
		{
			bool fadeIsDone = false;
			// The callback flips a local flag that the loop below polls each frame, which turns
			// the overlay fade into a wait.
			ExperienceAnim.SetOverlayActive(true, () => fadeIsDone = true);
			while (!fadeIsDone) yield return null;
		}

		//Show
		howTo1.SetActive(true);
		float t = 0;
		while (t < 1)
		{
			// Multiplying by 3 makes each fade last about a third of a second; SmoothStep eases
			// the alpha.
			t += Time.deltaTime * 3;
			Color fadeColor = new Color(1, 1, 1, Mathf.SmoothStep(0, 1, t));
			right.color = fadeColor;
			left.color = fadeColor;
			plus.color = fadeColor;
			tmp1.color = fadeColor;
			yield return null;
		}

        //Start input tutorial
        canClick = true;
        // Cycles the right-hand icon: 3.5 seconds shown, fade out, swap to the next sprite, fade
        // in. A click during the wait or the fade-out breaks out at once. A click during the
        // fade-in is noticed only after the fade-in finishes.
        while (!click)
        {
            //Wait for 3.5 sec
            t = 0;
            while (t < 3.5f && !click)
            {
                t += Time.deltaTime;
                yield return null;
            }
            if (click) break;

            //Fade out
            t = 0;
            while (t < 1 && !click)
            {
                t += Time.deltaTime * 3;
                right.color = new Color(1, 1, 1, Mathf.SmoothStep(1, 0, t));
                yield return null;
            }

            if (click) break;

            //Swap
            pick = (pick + 1) % sprites.Length;
            right.sprite = sprites[pick];

            //Fade in
            t = 0;
            while (t < 1)
            {
                t += Time.deltaTime * 3;
                right.color = new Color(1, 1, 1, Mathf.SmoothStep(0, 1, t));
                yield return null;
            }
        }
            //Fade out
            t = 0;
		// Captures the right icon's current alpha so a click mid-fade continues from there. For
		// example, a click halfway through a fade-out leaves alpha near 0.5, and it then goes from
		// 0.5 to 0 instead of jumping back to 1.
		float startR = right.color.a;
		while (t < 1)
		{
			t += Time.deltaTime * 3;
			Color fadeColor = new Color(1, 1, 1, Mathf.SmoothStep(1, 0, t));
			left.color = fadeColor;
			plus.color = fadeColor;
			tmp1.color = fadeColor;
			right.color = new Color(1, 1, 1, Mathf.SmoothStep(startR, 0, t));
			yield return null;
		}

		// The panels run in the order howTo1, howTo3, howTo2, howTo4.
		howTo1.SetActive(false);
		howTo3.SetActive(true);

		//Fade in
		t = 0;
		while (t < 1)
		{
			t += Time.deltaTime * 3;
			Color fadeColor = new Color(1, 1, 1, Mathf.SmoothStep(0, 1, t));
			tmp3.color = fadeColor;
			for (int i = 0; i < fadeSprites.Length; i++)
			{
				fadeSprites[i].color = fadeColor;
			}
			yield return null;
		}

		//Wait for tap
		canClick = true;
		// Discards the click that ended the previous panel, and any click during the fade-in, so
		// this panel needs a fresh click.
		click = false;
		while (!click)
		{
			yield return null;
		}

		//Fade out
		t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * 3;
            Color fadeColor = new Color(1, 1, 1, Mathf.SmoothStep(1, 0, t));
            tmp3.color = fadeColor;
            for (int i = 0; i < fadeSprites.Length; i++)
            {
                fadeSprites[i].color = fadeColor;
            }
            yield return null;
        }

		howTo3.SetActive(false);
        howTo2.SetActive(true);

        //Fade in
        t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * 3;
            Color fadeColor = new Color(1, 1, 1, Mathf.SmoothStep(0, 1, t));
            tmp2.color = fadeColor;
            for (int i = 0; i < fadeSprites.Length; i++)
            {
                fadeSprites[i].color = fadeColor;
            }
            yield return null;
        }

        //Wait for tap
        canClick = true;
        click = false;
        while (!click)
        {
            yield return null;
        }

        //Fade out
        t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * 3;
            Color fadeColor = new Color(1, 1, 1, Mathf.SmoothStep(1, 0, t));
            tmp2.color = fadeColor;
            for (int i = 0; i < fadeSprites.Length; i++)
            {
                fadeSprites[i].color = fadeColor;
            }
            yield return null;
        }

		howTo2.SetActive(false);
        howTo4.SetActive(true);

        //Fade in
        t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * 3;
            Color fadeColor = new Color(1, 1, 1, Mathf.SmoothStep(0, 1, t));
            tmp4.color = fadeColor;
			link.color = fadeColor;
            for (int i = 0; i < fadeSprites.Length; i++)
            {
                fadeSprites[i].color = fadeColor;
            }
            yield return null;
        }

		//Update collider
		linkCollider.size = tmp4.mesh.bounds.size + Vector3.one * 1;

        //Wait for tap
        canClick = true;
        click = false;
        while (!click)
        {
            yield return null;
        }
        //Fade out
        t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * 3;
            Color fadeColor = new Color(1, 1, 1, Mathf.SmoothStep(1, 0, t));
            tmp4.color = fadeColor;
			link.color = fadeColor;
			for (int i = 0; i < fadeSprites.Length; i++)
            {
                fadeSprites[i].color = fadeColor;
            }
            yield return null;
        }
        howTo4.SetActive(false);

		//Fade
		if (isMain)
		{
			bool fadeIsDone = false;
			// Mirrors the opening fade, only when isMain is set, and waits until it reports done.
			ExperienceAnim.SetOverlayActive(false, () => fadeIsDone = true);
			while (!fadeIsDone) yield return null;
		}

		//Settings too
		if (settingsCallback != null) settingsCallback();

		// Cleared last, so IsActive is still true while the callback runs.
		IsActive = false;
	}
	
}
