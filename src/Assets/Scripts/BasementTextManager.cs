/*
 * Waits for AddInt to be called three times, then on the next Update plays a positive sound and
 * turns on all three text glows.
 */
using UnityEngine;




public class BasementTextManager : MonoBehaviour
{
    int currText;
    public GameObject text1Glow;
    public GameObject text2Glow;
    public GameObject text3Glow;
    // Start is called before the first frame update
    void Start()
    {
        currText = 0;
    }

    public void AddInt()
    {
        currText++;
    }

    private void Update()
    {
        if (currText == 3)
        {
            PlaySound();
            

        }
    }

    void PlaySound()
    {
        AudioManager.Instance.TriggerEvent("gen_positive", gameObject);
        text1Glow.SetActive(true);
        text2Glow.SetActive(true);
        text3Glow.SetActive(true);
        // Moving the count past 3 stops Update from replaying this every frame; AddInt only
        // increments, so the count never returns to 3.
        currText = 4;
    }
}
