/*
 * Moves this object from one anchor to the other when it is enabled, but only when
 * SisterSet.Amalie is set, day is false and the raven puzzle is unsolved; the note collider is
 * enabled after duration. ZoomOut moves the object back and marks the zoom done.
 */
using System.Collections;
using UnityEngine;

public class ZoomInRoom : MonoBehaviour
{
	public float duration = 0.2f;
    private bool isActive;
    [Space(10)]
    public GameObject fromAnchor;
    public GameObject toAnchor;
    [Space(10)]
    public GameObject noteCol;
    public bool day;
    [Space(10)]
    private bool movedIt;
	private bool isSolved;

	private Vector3 mouseDownPosition;
	private Collider col;

	private void Awake()
	{
		if (ClockShopClockManager.SuckedInRaven == true) isSolved = true;
	}

	private void OnEnable()
    {

         if (!SisterSet.Amalie) return;
		 
		 if (day) return;
		 
		 if (isSolved == false)
        {
		StartCoroutine(MoveCam (fromAnchor.transform.position, toAnchor.transform.position, true));
		StartCoroutine(Wait());
		}
	}

    public void ZoomOut()
    {
        Singleton<AudioManager>.Instance.TriggerEvent("world_zoom_movement", gameObject);
        StartCoroutine(MoveCam(toAnchor.transform.position, fromAnchor.transform.position));
        isSolved = true;
	}
    
    private IEnumerator MoveCam(Vector3 startPos, Vector3 endPos, bool linearIn = false)
    {		

		float lerp = 0;
		
		while (lerp < 1) {
		
			// Zooming in runs at half rate and takes twice duration: 0.4 seconds for 0.2.
			lerp += Time.deltaTime * (1/duration * (linearIn ? .5f : 1));
			
			// Once lerp passes 1, Pow of a negative base gives NaN, which the next line treats as
			// the end point.
			float animLerp = linearIn ? 1-Mathf.Pow(1-lerp, 2.5f) : Mathf.SmoothStep (0, 1, lerp);
			
			transform.position = Vector3.Lerp (startPos, endPos, float.IsNaN(animLerp) ? 1 : animLerp);
			
			yield return null;
		}
    }

    IEnumerator Wait()
    {
        // Waits only duration, so the note becomes tappable halfway through the slower zoom-in.
        yield return new WaitForSeconds(duration);

        if (!day) noteCol.GetComponent<Collider>().enabled = true;
    }

}
