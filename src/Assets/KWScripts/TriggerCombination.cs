/*
 * Counts colliders inside this trigger and adds one to the CombinationManager for each of the
 * first 1 + extraNeedle arrivals. It removes one again when fewer colliders remain than were
 * counted.
 */
using UnityEngine;

public class TriggerCombination : MonoBehaviour
{
	public CombinationManager combMan;

	public GameObject combManO;
	
	public int extraNeedle;

	int entered;
	int combCounter;
	int exit;
	
	
	

	private void Start()
	{
		combMan = combManO.GetComponent<CombinationManager>();
	}


	
	private void OnEnable()
	{
		entered = 0;
		combCounter = 0;
	}
	
	
	
	private void OnTriggerEnter(Collider other)
	{
		
		if (combCounter < 1 + extraNeedle)
		{
			
			combMan.AddInt();
			combCounter++;
			
		}
		entered++;
		
	}

	private void OnTriggerExit(Collider other)
	{
		entered--;
		// With extraNeedle 0, two entries give combCounter 1 and entered 2; the first exit leaves
		// entered at 1, and only the second exit removes the count.
		if(entered < combCounter)
		{
			combMan.RemoveInt();
			combCounter--;
		}
	}

}
