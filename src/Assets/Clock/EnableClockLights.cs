/*
 * Shows four light sprites at the 12, 3, 6 and 9 positions and grows them in. Each Set method
 * activates one of them and starts Scale, which lerps the localScale of all four from zero to
 * maxScale. NoTime hides all four at once.
 */
using System.Collections;
using UnityEngine;

public class EnableClockLights : MonoBehaviour 
{
	public GameObject time12;
	public GameObject time3;
	public GameObject time6;
	public GameObject time9;
	
	private Vector3 minScale;
	public Vector3 maxScale;

	public float speed = 2f;
	public float duration = 1f;

	private bool fadeOut = false;

	private void Start()
	{
		// minScale is zero, so every Set call grows the lights from nothing.
		minScale = Vector3.zero;
	}

	public void Set12()
	{
		time12.SetActive(true);
		
		// Scale resizes all four objects, not only the one activated here.
		StartCoroutine(Scale(minScale, maxScale, duration));
	}
	
	public void Set3()
	{
		time3.SetActive(true);

		StartCoroutine(Scale(minScale, maxScale, duration));
	}
	
	public void Set6()
	{
		time6.SetActive(true);

		StartCoroutine(Scale(minScale, maxScale, duration));
	}
	
	public void Set9()
	{
		time9.SetActive(true);

		StartCoroutine(Scale(minScale, maxScale, duration));
	}
	
	public void NoTime()
	{
		fadeOut = true;
		
		time12.SetActive(false);
		time3.SetActive(false);
		time6.SetActive(false);
		time9.SetActive(false);
	}
	
	IEnumerator FadeTo(float aValue, float aTime){
		float alpha = time9.GetComponent<SpriteRenderer>().color.a;
		for (float t = 0.0f; t < 1 ; t += Time.deltaTime / aTime) {
			Color newColor = new Color(1, 1, 1, Mathf.Lerp(alpha, aValue,t ));
			time12.GetComponent<SpriteRenderer>().color = newColor;
			
			time3.GetComponent<SpriteRenderer>().color = newColor;
				
			time6.GetComponent<SpriteRenderer>().color = newColor;

			time9.GetComponent<SpriteRenderer>().color = newColor;
			if (!fadeOut)
			{
				yield return null;
				continue;
			}

			yield return new WaitForSeconds(.3f);
			
			time12.SetActive(false);
				
			time3.SetActive(false);
				
			time6.SetActive(false);

			time9.SetActive(false);

			fadeOut = false;
		}
	}
	
	IEnumerator Scale(Vector3 a, Vector3 b, float time)
	{
		var i= 0.0f;
		// rate is speed / time, so with the defaults speed 2 and duration 1 the growth takes 0.5
		// seconds; i overshoots 1 on the last frame, but Vector3.Lerp clamps, so the final scale
		// is exactly b.
		var rate= 1.0f/time * speed;
		
		while (i < 1.0f) {
			i += Time.deltaTime * rate;
			
			time12.transform.localScale = Vector3.Lerp(a, b, i);
			
			time3.transform.localScale =  Vector3.Lerp(a, b, i);
				
			time6.transform.localScale =  Vector3.Lerp(a, b, i);

			time9.transform.localScale = Vector3.Lerp(a, b, i);
			
			yield return null;
		}
	}
}
