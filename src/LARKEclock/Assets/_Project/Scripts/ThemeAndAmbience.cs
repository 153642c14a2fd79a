/*
 * Static entry points for music and ambience, each posting a named Wwise event on the object
 * reached through Inst. The intro and house ambience methods pick their event from
 * SisterSet.Amalie. The RTPC methods only store a level in a static field, which Update pushes
 * every frame as percentage, together with the hour as rtpc_time_of_day.
 */
using System;
using UnityEngine;

public class ThemeAndAmbience : QuameVioSingleton<ThemeAndAmbience>
{
    public int hour;
    
    public int currentHour;

    /// <summary>
    /// Static, so a level set before or between instances is kept and picked up by the next Update.
    /// </summary>
    private static float RTPCval;

    private void OnEnable()
    {
        // Read once per enable from the system clock as a value from 0 to 23, so it does not
        // follow the hour changing while enabled.
        hour = DateTime.Now.Hour;
    }

    private void Update()
    {
        // percentage is set on this object, and the time of day on Inst's object.
        AudioManager.Instance.SetRTPC("percentage", RTPCval, this.gameObject);
        AudioManager.Instance.SetRTPC("rtpc_time_of_day", hour, Inst.gameObject);
    }

    public static void AmbienceMusicStop()
    {
        UnityEngine.Debug.Log("amb_ms_stop");
        AudioManager.Instance.TriggerEvent("amb_ms_stop", Inst.gameObject);
    }

    public static void AmbienceStop()
    {
        UnityEngine.Debug.Log("amb_stop");
        AudioManager.Instance.TriggerEvent("amb_stop", Inst.gameObject);
    }

    /// <summary>
    /// Posts the same event as ForestAmbience.
    /// </summary>
    public static void AmbienceToForest()
    {
        AudioManager.Instance.TriggerEvent("amb_to_forest", Inst.gameObject);
    }

    public static void ForestAmbience()
    {
        AudioManager.Instance.TriggerEvent("amb_to_forest", Inst.gameObject);
    }

    public static void ForestAmbienceLong()
    {
        AudioManager.Instance.TriggerEvent("amb_forest_long_fade", Inst.gameObject);
    }

    public static void BeforeIntroAmbience()
    {
        AudioManager.Instance.TriggerEvent("amb_intro", Inst.gameObject);
    }

    /// <summary>
    /// Laerke gets the intro music event, and Amalie gets the plain intro ambience that
    /// BeforeIntroAmbience also posts.
    /// </summary>
    public static void IntroAmbience()
    {
        if (!SisterSet.Amalie)
        {
            AudioManager.Instance.TriggerEvent("ms_intro", Inst.gameObject);
        }
        else
        {
            AudioManager.Instance.TriggerEvent("amb_intro", Inst.gameObject);
        }
    }

    public static void HouseAmbience()
    {
        if (SisterSet.Amalie)
        {
            AudioManager.Instance.TriggerEvent("amb_house_amalie", Inst.gameObject);
        }
        else
        {
            AudioManager.Instance.TriggerEvent("amb_house_larke", Inst.gameObject);
        }
    }

    public static void ClockShopAmbience()
    {
        AudioManager.Instance.TriggerEvent("amb_clockshop", Inst.gameObject);
    }

    public static void UnderwaterAmbience()
    {
        AudioManager.Instance.TriggerEvent("amb_underwater", Inst.gameObject);
    }

    public static void Trapped()
    {
        AudioManager.Instance.TriggerEvent("intro_trapped", Inst.gameObject);
    }

    public static void FallIntoClock()
    {
        AudioManager.Instance.TriggerEvent("intro_fall_into_clock", Inst.gameObject);
    }

    public static void FallOutClock()
    {
        AudioManager.Instance.TriggerEvent("fall_out_of_clock", Inst.gameObject);
    }

    public static void IntroTheme()
    {
        AudioManager.Instance.TriggerEvent("ms_intro", Inst.gameObject);
    }

    public static void EndTheme()
    {
        AudioManager.Instance.TriggerEvent("ms_end", Inst.gameObject);
    }

    public static void Theme()
    {
        AudioManager.Instance.TriggerEvent("ms_forest", Inst.gameObject);
    }

    /// <summary>
    /// Posts the same event as AmbienceMusicStop, without the log line.
    /// </summary>
    public static void StopMusic()
    {
        AudioManager.Instance.TriggerEvent("amb_ms_stop", Inst.gameObject);
    }

    /// <summary>
    /// Each RTPC setter takes effect on the next Update, not immediately.
    /// </summary>
    public static void RTPC0()
    {
        RTPCval = 0f;
    }

    public static void RTPC01()
    {
        RTPCval = 0.1f;
    }

    public static void RTPC02()
    {
        RTPCval = 0.2f;
    }

    public static void RTPC03()
    {
        RTPCval = 0.3f;
    }

    public static void RTPC04()
    {
        RTPCval = 0.4f;
    }

    public static void RTPC05()
    {
        RTPCval = 0.5f;
    }

    public static void RTPC06()
    {
        RTPCval = 0.6f;
    }

    public static void RTPC07()
    {
        RTPCval = 0.7f;
    }

    public static void RTPC08()
    {
        RTPCval = 0.8f;
    }

    public static void RTPC09()
    {
        RTPCval = 0.9f;
    }

    public static void RTPC1()
    {
        RTPCval = 1f;
    }
}
