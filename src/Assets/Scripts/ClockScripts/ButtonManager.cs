/*
 * Checks a five-button panel for the press order Button1, Button2, Button3, Button4, judging the
 * attempt only on the fourth press. A correct order calls Reset1 on all five ClickButtons and
 * disables their colliders. A wrong one locks input, plays a negative sound and, after 0.3
 * seconds, clears the lit buttons, texts and per-button state. AddInt and ResetInt just forward to
 * every ClickButton.
 */
using System.Collections;
using UnityEngine;

public class ButtonManager : MonoBehaviour
{
	/// <summary>
	/// Presses since the last reset; the attempt is evaluated when this reaches 4.
	/// </summary>
	int buttonCount;
	public ClickButton clickBut1;
	public ClickButton clickBut2;
	public ClickButton clickBut3;
	public ClickButton clickBut4;
	public ClickButton clickBut5;
	public GameObject BackButton;

	public GameObject Button1;
	public GameObject Button2;
	public GameObject Button3;
	public GameObject Button4;
	public GameObject Button5;
    public GameObject Button1On;
    public GameObject Button2On;
    public GameObject Button3On;
    public GameObject Button4On;
    public GameObject Button5On;

    public GameObject Text1;
    public GameObject Text2;
    public GameObject Text3;
    public GameObject Text4;
    public GameObject Text5;
    /// <summary>
    /// Cleared by any out-of-place press and kept false until Reset, so an early mistake still
    /// fails at the fourth press.
    /// </summary>
    bool correctBut = true;
    // Start is called before the first frame update
    void Start()
    {
		
    }

    // Update is called once per frame
    void Update()
    {
		
    }
    public void ButtonPressed(ClickButton.Button buttonType)
	{
		buttonCount += 1;

		if (buttonCount == 1)
		{
			// Button5 is never the expected button, so pressing it at any step fails the attempt.
			if (buttonType != ClickButton.Button.Button1)
			{
				correctBut = false;
			}
		}

		if (buttonCount == 2)
		{
			if (buttonType != ClickButton.Button.Button2)
			{
				correctBut = false;
			}
		}

		if (buttonCount == 3)
		{
			if (buttonType != ClickButton.Button.Button3)
			{
				correctBut = false;
			}
		}

		if (buttonCount == 4)
		{
			if (buttonType != ClickButton.Button.Button4)
			{
				correctBut = false;
			}

			// The success path does not call Reset, so the count stays at 4 and the panel keeps
			// its solved state.
			if (correctBut == true)
			{
				Debug.Log("YOU WIN");

				clickBut1.Reset1();
				clickBut2.Reset1();
				clickBut3.Reset1();
				clickBut4.Reset1();
				clickBut5.Reset1();

				Button1.GetComponent<Collider>().enabled = false;
				Button2.GetComponent<Collider>().enabled = false;
				Button3.GetComponent<Collider>().enabled = false;
				Button4.GetComponent<Collider>().enabled = false;
				Button5.GetComponent<Collider>().enabled = false;
			}

			else
			{
				StartCoroutine(ChillForASecond());
			}


		}


	}

	/// <summary>
	/// Every collider, including the back button's, is off during the wait so no press lands before
	/// the state is cleared. The five buttons come back on through Reset.
	/// </summary>
	IEnumerator ChillForASecond()
	{
		Button1.GetComponent<Collider>().enabled = false;
		Button2.GetComponent<Collider>().enabled = false;
		Button3.GetComponent<Collider>().enabled = false;
		Button4.GetComponent<Collider>().enabled = false;
		Button5.GetComponent<Collider>().enabled = false;
		BackButton.GetComponent<Collider>().enabled = false;

        PlaySoundWrong();

		yield return new WaitForSeconds(.3f);

        BackButton.GetComponent<Collider>().enabled = true;
		Reset();

	}

	/// <summary>
	/// Unity also calls a method with this name in the editor when the component is reset. Here it
	/// restores count zero and the flag to true, and calls Correct on each ClickButton.
	/// </summary>
	void Reset()
	{
		buttonCount = 0;

        clickBut1.Correct();
		clickBut2.Correct();
		clickBut3.Correct();
		clickBut4.Correct();
		clickBut5.Correct();
		correctBut = true;
		Button1On.SetActive(false);
		Button2On.SetActive(false);
        Button3On.SetActive(false);
		Button4On.SetActive(false);
		Button5On.SetActive(false);
		Text1.SetActive(false);
		Text2.SetActive(false);
		Text3.SetActive(false);
		Text4.SetActive(false);
		Text5.SetActive(false);

		Button1.GetComponent<Collider>().enabled = true;
		Button2.GetComponent<Collider>().enabled = true;
		Button3.GetComponent<Collider>().enabled = true;
		Button4.GetComponent<Collider>().enabled = true;
		Button5.GetComponent<Collider>().enabled = true;
	}

    void PlaySoundWrong()
    {
        AudioManager.Instance.TriggerEvent("gen_negative", gameObject);
    }

    public void AddInt()
    {
        clickBut1.AddInt();
        clickBut2.AddInt();
        clickBut3.AddInt();
        clickBut4.AddInt();
        clickBut5.AddInt();
    }

    public void ResetInt()
    {
       
        clickBut1.ResetInt();
        clickBut2.ResetInt();
        clickBut3.ResetInt();
        clickBut4.ResetInt();
        clickBut5.ResetInt();
    }
}
