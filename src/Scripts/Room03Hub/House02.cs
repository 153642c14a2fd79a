/*
 * A house room off the second hub. Entry plays the door sound and house ambience chosen by
 * SisterSet.Amalie, sets the house location state, calls Controll.Inside and shows a back button.
 * Exit plays the matching door sound, restores forest audio, calls Controll.Outside and changes
 * room.
 */
using UnityEngine;


public class House02 : Room
{
    public VerticalSwipeCam VerticalSwipeCam;
    public PlayForestAmbience forAmb;

    protected override void Enter()
    {
		Singleton<AudioManager>.Instance.TriggerEvent(SisterSet.Amalie ? "door_wood_enter_ama" : "door_wood_enter_lar", gameObject);
		Singleton<AudioManager>.Instance.TriggerEvent(SisterSet.Amalie ? "amb_house_amalie" : "amb_house_larke", VerticalSwipeCam.gameObject);
		Singleton<AudioManager>.Instance.TriggerEvent("amb_rain_inside", VerticalSwipeCam.gameObject);
        Singleton<AudioManager>.Instance.SetRTPC("percentage", 1f, VerticalSwipeCam.gameObject);
        AkSoundEngine.SetState("location", "house");
        TapCircles.LightAngle = 55;
        Controll.Inside();

		BackButton.Show(() => Exit(Name._02_Hub), 0, VerticalSwipeCam);
      
    }

    public override void Exit(Name toRoom)
    {
		Singleton<AudioManager>.Instance.TriggerEvent(SisterSet.Amalie ? "door_wood_exit_ama" : "door_wood_exit_lar", gameObject);
        AkSoundEngine.SetState("location", "forest");
        forAmb.AmbToForest();
        Controll.Outside();
        RoomManager.ChangeRoom(RoomName, toRoom);
    }
}
