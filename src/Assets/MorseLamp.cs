/*
 * Switches among three child objects for on, half-off and off; each call activates one and
 * deactivates the other two.
 */
using UnityEngine;

public class MorseLamp : MonoBehaviour
{
	public GameObject lampOn;
	public GameObject lampOff;
	public GameObject halfOff;

	public void TurnOn() 
	{
		lampOn.SetActive(true);
		halfOff.SetActive(false);
		lampOff.SetActive(false);
	}

	public void TurnHalfOff() 
	{
		lampOn.SetActive(false);
		halfOff.SetActive(true);
		lampOff.SetActive(false);
	}

	public void TurnOff() 
	{
		lampOn.SetActive(false);
		halfOff.SetActive(false);
		lampOff.SetActive(true);
	}
}
