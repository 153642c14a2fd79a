/*
 * Lets the bubbles of playPause emit only while the clock's hour is between hours.x and hours.y,
 * both ends included. This is checked every frame, and emission starts paused on enable.
 */
using UnityEngine;

public class MeteorShower : MonoBehaviour
{
    public Clock clock;

    public Vector2 hours;

    [Space(10f)]
    public PlayPause playPause;

    private void OnEnable()
    {
        playPause.Pause();
    }

    private bool ClockShopIsOpen
    {
        get
        {
            float hour = clock.GetTime().hour;
            return hour >= hours.x && hour <= hours.y;
        }
    }

    private void Update()
    {
        if (ClockShopIsOpen)
        {
            playPause.Play();
        }
        else
        {
            playPause.Pause();
        }
    }
}
