/*
 * The daytime clock shop starts shop sounds on entry, sets the house location state, and shows a
 * back button to the second hub. Exit restores the forest audio state. If Amalie is the sister and
 * the night shop was entered, the raven and gems are hidden.
 */
using UnityEngine;

public class Clockshop02_Day : Room
{
    public VerticalSwipeCam VerticalSwipeCam;
    public PlayForestAmbience forAmb;

    public GameObject raven;
    public GameObject gems;

    protected override void Enter()
    {
        Singleton<AudioManager>.Instance.TriggerEvent("clock_shop_enter", gameObject);
        Singleton<AudioManager>.Instance.TriggerEvent("amb_rain_inside", gameObject);
        // Ambience and the percentage RTPC go to the swipe camera's object when one is assigned,
        // and to this room otherwise.
        GameObject container = VerticalSwipeCam != null ? VerticalSwipeCam.gameObject : gameObject;
                    Singleton<AudioManager>.Instance.TriggerEvent("amb_cs_open", container);
        Singleton<AudioManager>.Instance.SetRTPC("percentage", 0, container);
        AkSoundEngine.SetState("location", "house");
        TapCircles.LightAngle = -55;
        BackButton.Show(() => Exit(Name._02_Hub), 0, VerticalSwipeCam != null ? VerticalSwipeCam : null);
        if(SisterSet.Amalie == true && Clockshop02_Night.HasBeenEntered)
        {
            raven.SetActive(false);
            gems.SetActive(false);
        }

    }

    public override void Exit(Name toRoom)
    {
        Singleton<AudioManager>.Instance.TriggerEvent("clock_shop_enter", gameObject);
        AkSoundEngine.SetState("location", "forest");
        forAmb.AmbToForest();
        RoomManager.ChangeRoom(RoomName, toRoom);
    }
}
