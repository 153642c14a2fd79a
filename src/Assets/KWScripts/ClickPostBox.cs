/*
 * Handles the post box slot: a tap either rattles the lid or, once the envelope is held, lets the
 * player drop it in. Two static flags carry progress. GotEnvelope gates the drop. SendEnvelope is
 * set at the end of PutLetterIntoBox, before SaveSystem.Save, and makes Awake and OnEnabled show
 * the receipt already finished. The rattle and the drop share LidSwingAnim, which needs the lid
 * angles that Start records.
 */
using System.Collections;
using UnityEngine;

public class ClickPostBox : TapUpCollider
{
    public GameObject reciept;
    public GameObject topHatch;
    public GameObject vCam;
    public GameObject envelopeIcon;
    private Vector3 fromAnchor;
    private Vector3 toAnchor;
    public static bool GotEnvelope;

    public static bool SendEnvelope;

    [Space(10)]
    public float duration = 0.2f;
    [Space(10)]
    public LocalUIShow localUIShow;
    public Transform letterInBoxPos;

    private void Awake() 
    {
        if (SendEnvelope) 
        {
            localUIShow.transform.gameObject.SetActive(false); 
            reciept.SetActive(true); 
            Animator anim = reciept.GetComponent<Animator>();
            // Advancing the Animator by 0.999 seconds shows the receipt in the state its animation
            // reaches after that time instead of replaying it.
            anim.Update(0.999f);
            envelopeIcon.SetActive(false);
        }
    }

    protected override void OnEnabled() 
    {
        if (SendEnvelope) 
        {
            Destroy(reciept.GetComponent<Animator>());
            envelopeIcon.SetActive(false);
        }
    }

    private void Start()
    {
        vCam.GetComponent<VerticalSwipeCam>().enabled = false;

        fromAnchor = new Vector3(topHatch.transform.eulerAngles.x, topHatch.transform.eulerAngles.y, topHatch.transform.eulerAngles.z);

        // The open pose is the closed pose tilted 14.623 degrees further around x.
        toAnchor = new Vector3(topHatch.transform.eulerAngles.x + 14.623f, topHatch.transform.eulerAngles.y, topHatch.transform.eulerAngles.z);
    }

    protected override void TapReaction()
    {
        // In the Editor, holding LeftShift skips the GotEnvelope check; after sending, the box
        // only rattles.
        if ((GotEnvelope == false && !(Application.isEditor && Input.GetKey(KeyCode.LeftShift))) || SendEnvelope)
        {
            Singleton<AudioManager>.Instance.TriggerEvent("touch_metal", gameObject);
            StartCoroutine(LidSwingAnim(fromAnchor, toAnchor));
        }
        else
        {
            envelopeIcon.SetActive(false);
            localUIShow.transform.gameObject.SetActive(true);
            LocalUIAnchor.ShowAndUse(localUIShow, ()=> StartCoroutine(PutLetterIntoBox()));
        }
    }

    private IEnumerator PutLetterIntoBox()
    {
        var letter = localUIShow.transform;
        Vector3 startPos = letter.localPosition;
        Vector3 endPos = letterInBoxPos.localPosition;
        StartCoroutine(LidSwingAnim(fromAnchor, toAnchor));
        float t = 0;
        // t grows by frame time, so the letter reaches the slot in about one second, eased at both
        // ends by SmoothStep.
        while (t < 1)
        {
            t += Time.deltaTime;
            letter.localPosition = Vector3.Lerp(startPos, endPos, Mathf.SmoothStep(0, 1, t));
            yield return null;
        }
        
        localUIShow.transform.gameObject.SetActive(false);
        reciept.SetActive(true);
        SendEnvelope = true;

        SaveSystem.Save();

        Singleton<AudioManager>.Instance.TriggerEvent("parchment", gameObject);
    }

    private IEnumerator LidSwingAnim(Vector3 startPos, Vector3 endPos)
    {
        float elapsedTime = 0;

        bool back = false;

        while (true)
        {
            yield return null;

            // elapsedTime climbs until it passes duration, then counts down, so fraction goes from
            // 0 to about 1 and back. With duration 0.2 the lid opens over 0.2 s and closes over
            // another 0.2 s.
            elapsedTime += back ? -Time.deltaTime : Time.deltaTime;
            float fraction = elapsedTime / duration;

            if (elapsedTime > duration) back = true;

            // Checked before the assignment, so the loop ends as soon as the return pass reaches
            // zero; Vector3.Lerp clamps the fraction that overshoots 1 on the turning frame.
            if (back && fraction <= 0) break;

            topHatch.transform.eulerAngles = Vector3.Lerp(startPos, endPos, fraction);
        }
    }
}
