/*
 * Turns a tap on this object's collider into a press of the combination-lock button. The Controll
 * tap-start event arms it and shows the pressed visual, and the next mouse release in Update ends
 * the press. If the pointer stayed within Controll.FingerMoved's 15 threshold, ButtonPressed goes
 * to the CombinationManager only while Correct has marked the combination solved; otherwise the
 * wrong-release sound plays.
 */
using UnityEngine;

public class ClickMailButton : MonoBehaviour
{
    private bool isActive;
    [Space(10)]
    public GameObject buttonOn;
    public GameObject buttonOff;

    public CombinationManager combMan;
    [Space(10)]
    public bool isButton;

	private bool isSolved;

	private Vector3 mouseDownPosition;
	private Collider col;

    private void OnEnable()
    {
        Controll.onTappedCollider += Controll_onTappedCollider;

        col = GetComponent<Collider>();
    }

    private void Controll_onTappedCollider(Collider collider, bool tapStart)
    {
        // Ignores releases and repeat taps while a press is in progress, so only one press is
        // tracked at a time.
        if (!tapStart || isActive) return;

        if (collider == col)
        {
            isActive = true;

            mouseDownPosition = Input.mousePosition;

            Singleton<AudioManager>.Instance.TriggerEvent("intr_press_ama", gameObject);

            buttonOn.SetActive(false);
            buttonOff.SetActive(true);
        }
    }

    private void OnDisable()
    {
        Controll.onTappedCollider -= Controll_onTappedCollider;
    }

    private void Update() {
        if (Input.GetMouseButtonUp(0) && isActive) {
			if (!Controll.FingerMoved(mouseDownPosition, 15)) {
				if (isButton == true)
				{
					if (isSolved == true)
					{
						combMan.ButtonPressed();
						buttonOn.SetActive(true);
						buttonOff.SetActive(false);
					}	
				}
				// True for a plain object or an unsolved combination, so the win path above and
				// this sound never both happen.
				if (!isButton || !isSolved)
					Singleton<AudioManager>.Instance.TriggerEvent("pb_button_release_wrong", gameObject);
			}

            // Runs on every release, dragged ones included, so the visual always returns to
            // unpressed.
            buttonOn.SetActive(true);
            buttonOff.SetActive(false);
			
			isActive = false;
		}
	}

    public void Correct()
    {
        isSolved = true;
    }
    
    public void Wrong()
    {
        isSolved = false;
    }
}
