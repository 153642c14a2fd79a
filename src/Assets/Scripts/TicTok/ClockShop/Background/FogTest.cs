/*
 * Every 10 seconds flips all listed objects together between active and inactive, hiding them on
 * the first flip. The leftover time carries over.
 */
using UnityEngine;

public class FogTest : MonoBehaviour
{
    public GameObject[] things;

    float time;

    bool visible = true;
    
    void Update()
    {
        time += Time.deltaTime;

        if (time > 10)
        {
            time -= 10;

            visible = !visible;

            for (int i = 0; i < things.Length; i++)
            {
                things[i].SetActive(visible);
            }
        }
    }
}
