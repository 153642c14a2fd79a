/*
 * Plays a bell, or the tower chime when isLevel3 is set, when the clock's rounded hour moves
 * forward. This only happens if the rounded minute was seen strictly between 43 and 47 since the
 * last hour change.
 */
using UnityEngine;
public class HourGong : MonoBehaviour
{
    public Clock clock;
    private float currentHour;
    public bool beenFarEnough = false;
    public bool isLevel3 = false;

    private void Start()
    {
        currentHour = clock.GetTime().RoundedTime.hour;
    }



    private void LateUpdate()
    {
        if (!beenFarEnough)
        {
            float min = clock.GetTime().RoundedTime.minute;
            // Once set, the flag is not checked again, so it stays true until the next hour change
            // clears it.
            if (min > 43 && min < 47)
                beenFarEnough = true;
            else
                beenFarEnough = false;
        }

        float _currentHour = clock.GetTime().RoundedTime.hour;
        if (!QuameVioMath.SameAs(_currentHour, currentHour))
        {
           
            if(beenFarEnough)
            {
                // A larger hour counts as forward unless it is the wrap from 0 back to 11. The
                // wrap from 11 to 0 is caught by the next line.
                bool morning = _currentHour > currentHour && (!QuameVioMath.SameAs(_currentHour, 11) || !QuameVioMath.SameAs(currentHour, 0)); //when we are going from the belowest value to the highest
                bool nymorning = QuameVioMath.SameAs(_currentHour, 0) && QuameVioMath.SameAs(currentHour, 11); //when we go from 11 to 0

                if (morning || nymorning)
                {

                    if(!isLevel3)
                        Singleton<AudioManager>.Instance.TriggerEvent("world_level1_bell");
                    if (isLevel3)
                        Singleton<AudioManager>.Instance.TriggerEvent("tower_chime");
                }
            }
            beenFarEnough = false;
            currentHour = _currentHour;
        }
    }
}
