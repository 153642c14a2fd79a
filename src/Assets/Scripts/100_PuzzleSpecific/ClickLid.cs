/*
 * Opens or closes a pair of lids when either lid is tapped. The tapped lid reads its own isClosed
 * flag and calls Open or Close on both Left and Right. Each call starts a 0.8 s coroutine. During
 * it, a moving flag lets Update rotate the lid toward its target, and backButton's collider is
 * off. isClosed flips only when that wait ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClickLid : MonoBehaviour
{
    /// <summary>
    /// The pair that a tap drives. The tapped lid's own isClosed stays in step only if that lid is
    /// itself Left or Right.
    /// </summary>
    public ClickLid Left;
    public ClickLid Right;
    public Transform targetOpen, targetClosed;
    public float speed;
    bool isClosed = true;
    public GameObject backButton;
    private bool isActive;
    private bool isClosing;
    private bool isClosedforGood;
    private bool isOpening;
    private Vector3 mouseDownPosition;
    // Start is called before the first frame update
    void Start()
    {
        isClosed = true;

    }

    // Update is called once per frame
    void Update()
    {
        // While isClosedforGood is set, the lid is turned closed every frame and its collider
        // stays off, so it can no longer be tapped.
        if (isClosedforGood == true)
        {

            float t = speed * Time.deltaTime;

            // RotateTowards caps each step at speed * deltaTime * 10 degrees. Example: with speed
            // 9 the lid turns at 90 degrees per second, reaching at most 72 degrees in the 0.8 s
            // window. A target farther away is not reached, because the flag then clears.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetClosed.rotation, t * 10f);
            GetComponent<Collider>().enabled = false;
        }

        if (isOpening == true)
        {

            float t = speed * Time.deltaTime;

            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetOpen.rotation, t * 10f);

        }

        if (isClosing == true)
        {

            float t = speed * Time.deltaTime;

            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetClosed.rotation, t * 10f);

        }


        if (Input.GetMouseButtonDown(0) && !isActive)
        {
            if (IveBeenTapped())
            {
                isActive = true;
                mouseDownPosition = Input.mousePosition;

                AudioManager.Instance.TriggerEvent("intr_press_ama", this.gameObject);
            }
        }


        if (Input.GetMouseButtonUp(0) && (isActive == true))
        {
            if (!Controll.FingerMoved(mouseDownPosition,15))
            {
                AudioManager.Instance.TriggerEvent("intr_release_ama", this.gameObject);
                // isClosed changes only after the coroutine's 0.8 s wait, so the second check
                // below cannot also run in the same release.
                if (isClosed == true)
                {
                    Left.Open();
                    Right.Open();
                }

                if (isClosed == false)
                {
                    Left.Close();
                    Right.Close();
                }
            }
            isActive = false;
        }

    }

    public void Open()
    {
        StartCoroutine(RotateOpenPlease());
    }

    public void Close()
    {

        StartCoroutine(RotateClosePlease());
    }

    private bool IveBeenTapped()
    {
        RaycastHit hit;
        hit = new RaycastHit();
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if ((Physics.Raycast(ray, out hit)) && (hit.collider == GetComponent<Collider>()))
        {
            return true;
        }
        return false;
    }

    IEnumerator RotateClosePlease()
    {
        isClosing = true;
        backButton.GetComponent<Collider>().enabled = false;

        // Each lid plays this sound, so a pair toggle triggers it twice.
        AudioManager.Instance.TriggerEvent("ama_drag_cuck", this.gameObject);

        yield return new WaitForSeconds(0.8f);
        backButton.GetComponent<Collider>().enabled = true;
        isClosing = false;
        isClosed = true;
    }

    IEnumerator RotateOpenPlease()
    {
        isOpening = true;
        backButton.GetComponent<Collider>().enabled = false;

        AudioManager.Instance.TriggerEvent("ama_drag_cuck", this.gameObject);

        yield return new WaitForSeconds(0.8f);
        backButton.GetComponent<Collider>().enabled = true;
        isOpening = false;
        isClosed = false;
    }
}
