/*
 * Counts barrel presses and checks the press type only at the 1st, 5th, 11th and 20th press. Each
 * passed checkpoint swaps which of barrel1 to barrel5 is shown. A failed checkpoint clears
 * correctBarrel, and the reset block at the end of the same call zeroes the count. At the 20th
 * press the shared barrel collider is turned off and a positive sound plays.
 */
using UnityEngine;




public class BarrelManager : MonoBehaviour
{
    /// <summary>
    /// Number of presses since the last reset; presses between checkpoints only advance it,
    /// whatever their type.
    /// </summary>
    int barrelCount;
    public GameObject barrel;
    public GameObject barrel1;
    public GameObject barrel2;
    public GameObject barrel3;
    public GameObject barrel4;
    public GameObject barrel5;

    bool correctBarrel = true;

    public void BarrelPressed(ClickBarrel.Barrel barrelType)
    {
        // Incremented before the checks, so the first press is judged as count 1.
        barrelCount++;

        if (barrelCount == 1)
        {
            if (barrelType != ClickBarrel.Barrel.Barrel1)
            {
                correctBarrel = false;
            }

            if (correctBarrel == true)
            {
                barrel2.SetActive(true);
                barrel1.SetActive(false);
            }
        }
        if (barrelCount == 5)
        {
            if (barrelType != ClickBarrel.Barrel.Barrel1)
            {
                correctBarrel = false;
            }

            if (correctBarrel == true)
            {
                barrel3.SetActive(true);
                barrel2.SetActive(false);
            }
        }
        if (barrelCount == 11)
        {
            if (barrelType != ClickBarrel.Barrel.Barrel1)
            {
                correctBarrel = false;
            }

            if (correctBarrel == true)
            {
                barrel4.SetActive(true);
                barrel3.SetActive(false);
            }
        }
        if (barrelCount == 20)
        {
            if (barrelType != ClickBarrel.Barrel.Barrel1)
            {
                correctBarrel = false;
            }

            if (correctBarrel == true)
            {
                barrel5.SetActive(true);
                barrel4.SetActive(false);
                barrel.GetComponent<Collider>().enabled = false;
                AudioManager.Instance.TriggerEvent("gen_positive", gameObject);
            }
        }
        // Runs after the checkpoints in the same call, so one wrong checkpoint press restarts from
        // zero. For example, a wrong type at press 5 leaves the count at 0 with barrel2 still
        // shown.
        if (correctBarrel == false)
        {
            correctBarrel = true;
            barrelCount = 0;
        }
    }





}
