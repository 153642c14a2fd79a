/*
 * Reacts to a collider tagged Lever entering or leaving this trigger. With isON set, entering
 * shows triggers, light and stationText, and leaving hides them. Without isON, entering hides only
 * triggers and leaving shows them again.
 */
using UnityEngine;

public class RadioOnOff : MonoBehaviour
{
    public GameObject triggers;
    public GameObject stationText;
    public GameObject lever;
    public GameObject light;
    public bool isON;
    
    void OnTriggerEnter(Collider lever)
    {
        if(lever.gameObject.tag == "Lever")
        {
            if (isON == true)
            {
                triggers.SetActive(true);
                light.SetActive(true);
                stationText.SetActive(true);
            }

            else
            {
                triggers.SetActive(false);
            }
        }
    }

    void OnTriggerExit(Collider lever)
    {
        if(lever.gameObject.tag == "Lever")
        {
            if (isON == true)
            {
                triggers.SetActive(false);
                light.SetActive(false);
                stationText.SetActive(false);
            }

            else
            {
                triggers.SetActive(true);
            }
        }
    }
}
