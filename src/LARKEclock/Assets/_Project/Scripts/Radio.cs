/*
 * A radio whose tuning slider is dragged sideways by the pointer and drives Wwise parameters. A
 * tap on the slider's collider starts a drag and posts the start event. While the button is held,
 * Update moves the slider, clamps it to range and sets radio_fader from how fast it moves; on
 * release it posts the stop event. Every frame the slider's normalized position goes out as
 * radio_frequency and switches the radio on or off. LateUpdate forwards the vertical swipe
 * camera's height.
 */
using UnityEngine;

public class Radio : MonoBehaviour
{
    public Transform slider;
    public Transform stations;

    public GameObject lightSprite;

    Vector3 previousPos;
    float percentageVal;
    float percentageValNew;

    public VerticalSwipeCam swipeCam;

    bool sound;

    bool switchedOn;

    Collider sliderCollider;

    float radioRange;

    [Space(10f)]
    public string eventWwiseStart;
    public string eventWWiseStop;

    [Space(10f)]
    public Vector2 range;

    [Space(10f)]
    public float lerp;

    [Space(10f)]
    public bool isLevel3;

    /// <summary>
    /// Static, so it is shared by every Radio: while one slider is being dragged, taps on any other
    /// slider are ignored.
    /// </summary>
    public static bool AdjustingStation;
    private bool _mouseState;
    private Vector3 offset;
    private float posY;

    private void OnEnable()
    {
        sliderCollider = slider.GetComponent<Collider>();
        // The world height the slider is held at while dragged, captured once per enable.
        posY = slider.position.y;

        lightSprite.SetActive(switchedOn);

        if (!isLevel3)
        {
            AkSoundEngine.SetState("clockshop", "clockshop_1");
        }

        if (isLevel3)
        {
            AkSoundEngine.SetState("clockshop", "clockshop_3");
        }

        
        Controll.onTappedCollider += onTappedCollider;

        AudioManager.Instance.TriggerEvent(SisterSet.Amalie ? "_01clockshop_radio_static_drone" : "_01clockshop_radio_static_music", this.gameObject);
    }

    private void OnDisable()
    {
        Controll.onTappedCollider -= onTappedCollider;
    }

    void Update()
    {
        
        //Get velocity magnitude of slider piece
        percentageVal = (slider.position - previousPos).magnitude / Time.deltaTime;
        previousPos = slider.position;

        // Clearing sound lets the block at the end of Update zero radio_fader and post the stop
        // event.
        if (Input.GetMouseButtonUp(0) && AdjustingStation)
        {
            AudioManager.Instance.TriggerEvent(eventWWiseStop, this.gameObject);
            AdjustingStation = false;
            sound = false;
        }
        if (Input.GetMouseButton(0) && AdjustingStation)
        {
            // The slider's screen depth keeps the pointer projection on the slider's plane, and
            // offset keeps the grab point from jumping to the pointer.
            float deltaZ = Camera.main.WorldToScreenPoint(slider.position).z;

            Vector3 screenPos = new Vector3(Input.mousePosition.x, posY, deltaZ);
            slider.position = Camera.main.ScreenToWorldPoint(screenPos) + offset;

            Vector3 localPos = slider.localPosition;
            localPos.x = Mathf.Clamp(localPos.x, range.x, range.y);
            slider.localPosition = localPos;

            slider.position = new Vector3(slider.position.x, posY, slider.position.z);

            // Buckets the slider speed, in world units per second, into fader levels: 25 gives
            // 0.3, 80 or 95 gives 0.8, and above 150 gives 1. A speed exactly on a bound, such as
            // 2 or 30, matches no bucket and keeps the last level.
            if (percentageVal == 0)
            {
                percentageValNew = 0;
            }

            if (percentageVal > 0f && percentageVal < 2f)
            {
                percentageValNew = 0.1f;
            }

            if (percentageVal > 2f && percentageVal < 10f)
            {
                percentageValNew = 0.2f;
            }

            if (percentageVal > 10f && percentageVal < 30f)
            {
                percentageValNew = 0.3f;
            }

            if (percentageVal > 30f && percentageVal < 40f)
            {
                percentageValNew = 0.4f;
            }

            if (percentageVal > 40f && percentageVal < 50f)
            {
                percentageValNew = 0.5f;
            }

            if (percentageVal > 50f && percentageVal < 60f)
            {
                percentageValNew = 0.6f;
            }

            if (percentageVal > 60f && percentageVal < 70f)
            {
                percentageValNew = 0.7f;
            }

            if (percentageVal > 70f && percentageVal < 90f)
            {
                percentageValNew = 0.8f;
            }

            if (percentageVal > 90f && percentageVal < 100f)
            {
                percentageValNew = 0.8f;
            }

            if (percentageVal > 100f && percentageVal < 120f)
            {
                percentageValNew = 0.9f;
            }

            if (percentageVal > 120f && percentageVal < 150f)
            {
                percentageValNew = 0.9f;
            }
            if (percentageVal > 150)
            {
                percentageValNew = 1;
            }

            AudioManager.Instance.SetRTPC("radio_fader", percentageValNew, this.gameObject);
        }

        // Maps local x to 0 at range.x and 1 at range.y; for example, range (-1, 1) with x at 0
        // gives 0.5. The public lerp field is overwritten each frame.
        lerp = Mathf.InverseLerp(range.x, range.y, slider.localPosition.x);
        AudioManager.Instance.SetRTPC("radio_frequency", lerp, this.gameObject);

        // Above 0.015 the radio turns on once with a sister-dependent event, and the light sprite
        // follows. Below it, the radio turns off. Exactly 0.015 changes neither.
        if (lerp > 0.015f && !switchedOn)
        {
             switchedOn = true;

            AudioManager.Instance.TriggerEvent(SisterSet.Amalie ? "_01clockshop_radio_on_drone" : "_01clockshop_radio_on_music", this.gameObject);
            
            lightSprite.SetActive(switchedOn);
        }

        if (lerp < 0.015f && switchedOn)
        {
            switchedOn = false;

            AudioManager.Instance.TriggerEvent("_01clockshop_radio_off", this.gameObject);

            lightSprite.SetActive(switchedOn);
        }

        // sound starts false, so the first frame also zeroes the fader and posts the stop event
        // once.
        if (!sound)
        {
            AudioManager.Instance.SetRTPC("radio_fader", 0, this.gameObject);
            AudioManager.Instance.TriggerEvent(eventWWiseStop, this.gameObject);

            sound = true;
        }

     }

    void LateUpdate()
    {
        // swipeCam.height is forwarded as the percentage parameter, and on level 3 also as the
        // radio volume.
        radioRange = swipeCam.height;
        AudioManager.Instance.SetRTPC("percentage", radioRange, this.gameObject);

        if (isLevel3)
            AudioManager.Instance.SetRTPC("clockshop_3_radio_volume", radioRange, this.gameObject);
 
    }

    void onTappedCollider(Collider collider, bool tapStart)
    {
        if (!AdjustingStation && tapStart && collider == sliderCollider)
        {            
            AudioManager.Instance.TriggerEvent(eventWwiseStart, this.gameObject);
            sound = true;

            AdjustingStation = true;
            float deltaZ = Camera.main.WorldToScreenPoint(slider.position).z;
            offset = slider.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, posY, deltaZ));
        }
    }
   
    public void SetStations(ref float[] stationArray)
    {
        // Each child of stations must be named with its 1-based number; a child named 3 at the
        // middle of range writes 0.5 to stationArray[2]. A non-numeric name makes int.Parse throw,
        // and a number above the array length causes an index error.
        for (int a = 0; a < stations.childCount; a++)
        {
            stationArray[int.Parse(stations.GetChild(a).name) - 1] = Mathf.InverseLerp(range.x, range.y, stations.GetChild(a).localPosition.x);
        }
    }
}
