/*
 * Starts the forest ambience when the level starts. Level 3 runs ForestAmb, which also posts one
 * configured event on each of four objects. Level 2 posts the forest and rain events and sets the
 * Wwise location state to forest. ForestAmb and AmbToForest differ only in that ForestAmb also
 * sets that state on level 2.
 */
using UnityEngine;

public class PlayForestAmbience : MonoBehaviour
{

    public GameObject tStation;
    public GameObject house;
    public GameObject well;
    public GameObject cShop;
    public bool isLevel2;
    public bool isLevel3;
    bool enterLevel;

    public string northSound;
    public string eastSound;
    public string southSound;
    public string westSound;

    void Start()
    {
        if (isLevel3)
        {
            ForestAmb();
        }

        // enterLevel starts false, so this runs on every level-2 start. With both flags set, both
        // branches run and the forest and rain events are posted twice.
        if (isLevel2 && !enterLevel)
        {
            AudioManager.Instance.TriggerEvent("amb_to_forest", this.gameObject);
            AkSoundEngine.SetState("location", "forest");
            enterLevel = true;
            AudioManager.Instance.TriggerEvent("amb_rain_start", this.gameObject);
        }
    }

    public void ForestAmb()
    {
        AudioManager.Instance.TriggerEvent("amb_to_forest", this.gameObject);

        if (isLevel2)
        {
            AudioManager.Instance.TriggerEvent("amb_rain_start", this.gameObject);
            AkSoundEngine.SetState("location", "forest");
        }

        AudioManager.Instance.TriggerEvent(northSound, tStation.gameObject);
        AudioManager.Instance.TriggerEvent(eastSound, house.gameObject);
        AudioManager.Instance.TriggerEvent(southSound, well.gameObject);
        AudioManager.Instance.TriggerEvent(westSound, cShop.gameObject);
    }


    public void AmbToForest()
    {
        AudioManager.Instance.TriggerEvent("amb_to_forest", this.gameObject);

        if (isLevel2)
        {
            AudioManager.Instance.TriggerEvent("amb_rain_start", this.gameObject);
        }

        AudioManager.Instance.TriggerEvent(northSound, tStation.gameObject);
        AudioManager.Instance.TriggerEvent(eastSound, house.gameObject);
        AudioManager.Instance.TriggerEvent(southSound, well.gameObject);
        AudioManager.Instance.TriggerEvent(westSound, cShop.gameObject);
    }
}
